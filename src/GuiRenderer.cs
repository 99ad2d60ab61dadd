/*
 * Draws the game's immediate-mode Unity GUI. It covers windows built from trees of item objects,
 * the HUD panels (general, resource, ticker, message log), tooltips, toasts, cinematic bars and
 * fades, plus shared button and icon helpers. Every method issues GUI calls directly, so it only
 * works during an OnGUI pass and lays everything out again from scratch each frame. renderWindow
 * draws the frame and title, then walks the item tree through renderWindowItemChildren and
 * renderWindowItem, choosing a drawing routine by each item's runtime type and stacking children
 * by their total heights. getContent hands out one shared GUIContent; instance fields hold the
 * hold-to-repeat click state, the tooltip delay timer and lazily built sub-renderers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Class for the rendering of GUI elements.
    /// </summary>
    public class GuiRenderer
    {
        /// <summary>
        /// Nothing to set up here: every field either starts null and is created on first use, or
        /// is built by its field initializer.
        /// </summary>
        public GuiRenderer()
        {
        }
        
        /// <summary>
        /// Forwards to the GuiStyles singleton. Callers in this class that change a style's fields
        /// first wrap the result in new GUIStyle(...), so their edits stay on that local copy.
        /// </summary>
        public GUIStyle getLabelStyle( FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal,
                                       TextAnchor alignment = TextAnchor.UpperLeft, FontType fontType = FontType.Normal )
        {
            return GuiStyles.getInstance().getLabelStyle( size, fontStyle, alignment, fontType );
        }
        
        /// <summary>
        /// Box style lookup from the GuiStyles singleton, used for window frames, section boxes,
        /// ticker and resource boxes.
        /// </summary>
        public GUIStyle getBoxStyle( FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal, FontType fontType = FontType.Normal )
        {
            return GuiStyles.getInstance().getBoxStyle( size, fontStyle, fontType );
        }
        
        /// <summary>
        /// Style shared by text tooltips, the buildable tooltip frame and the toast frame.
        /// </summary>
        public GUIStyle getTooltipStyle()
        {
            return GuiStyles.getInstance().getTooltipStyle();
        }
        
        public GUIStyle getToggleStyle( FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal )
        {
            return GuiStyles.getInstance().getToggleStyle( size, fontStyle );
        }
        
        public GUIStyle getTextFieldStyle( FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal )
        {
            return GuiStyles.getInstance().getTextFieldStyle( size, fontStyle );
        }
        
        /// <summary>
        /// The menu renderer is created on the first call and reused after that. Passing this lets
        /// it use the button, style and content helpers defined below.
        /// </summary>
        public void renderMenu( GuiMenu guiMenu )
        {
            if ( mMenuRenderer == null )
            {
                mMenuRenderer = new GuiMenuRenderer();
            }
            
            mMenuRenderer.render( this, guiMenu );
        }
        
        /// <summary>
        /// Draws the window frame, an optional title bar with cancel and help buttons, then the
        /// item tree below the root. onHelpCallback is only invoked when the window has a help id
        /// and its help button is clicked.
        /// </summary>
        public void renderWindow( GuiWindow window, GuiDefinitions.Callback onHelpCallback = null )
        {
            GuiWindowItem root = window.getRootItem();
            int iconMargin = GuiStyles.getIconMargin();
            int titleIconSize = GuiStyles.getIconSizeMedium();
            int buttonIconSize = GuiStyles.getIconSizeSmall();
            
            // One extra icon margin is added to the stored window height, giving padding below the
            // last item.
            float height = window.getHeight() + iconMargin;
            float width = window.getWidth();
            float left = window.getX();
            float top = window.getY();
            
            // Render window background.
            GUI.Box( new Rect( left, top, width, height ), string.Empty, getBoxStyle( FontSize.Large, FontStyle.Bold ) );
            
            // Render title panel.
            GuiLabelItem titleItem = root as GuiLabelItem;
            // The title bar is only drawn when the root item is a label. The root's height is
            // still skipped further down whatever its type, so children never overlap the root's
            // space.
            if ( titleItem != null )
            {
                // The title bar is half a margin taller than the root item, and both icons are
                // centred in it. For example, a root height of 40 and a margin of 10 give a bar of
                // 45; with a title icon of 32, the inset is (45 - 32) / 2 = 6.5 on both the left
                // and the top.
                float titleHeight = root.getHeight() + GuiStyles.getIconMargin() * 0.5f;
                float titleIconMargin = (titleHeight - titleIconSize) * 0.5f;
                float titleIconMarginSmall = (titleHeight - buttonIconSize) * 0.5f;
                
                // Copied before the alignment is changed so the shared large bold box style stays
                // top-left for every other user.
                GUIStyle titleBoxStyle = new GUIStyle( getBoxStyle( FontSize.Large, FontStyle.Bold ) );
                titleBoxStyle.alignment = TextAnchor.MiddleCenter;
                
                Rect titlePanelRect = new Rect( left, top, width, titleHeight );
                GUI.Box( titlePanelRect, string.Empty, titleBoxStyle );
                GUI.Label( titlePanelRect, titleItem.getText(), getLabelStyle( FontSize.VeryLarge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title ) );
                
                // Render title icon.
                if ( titleItem.getIcon() != null )
                {
                    GUI.DrawTexture( new Rect( left + titleIconMargin, top + titleIconMargin, titleIconSize, titleIconSize ), titleItem.getIcon() );
                }
                
                // Render cancel button.
                SoundDefinition cancelSound = SoundListMenu.getInstance().ButtonClickMenuSwitch;
                // The cancel button sits flush with the right edge, inset by the same small margin
                // it has from the top. Clicking it calls onCancel on the window, using the
                // menu-switch sound instead of the plain click.
                if ( renderButton( new Rect( left + width - buttonIconSize - titleIconMarginSmall, top + titleIconMarginSmall, buttonIconSize, buttonIconSize ), getContent( ResourceList.StaticIcons.Cancel ), cancelSound ) )
                {
                    window.onCancel();
                }
                
                // Render help button if this window has a help linked to it.
                if ( window.getHelpId() != null )
                {
                    // The info sound marks this as a help button rather than a close button.
                    SoundDefinition helpSound = SoundList.getInstance().ButtonClickInfo;
                    // The help button is placed one button width further left than the cancel
                    // button, plus one more small margin, so the two sit side by side with equal
                    // gaps.
                    if ( renderButton( new Rect( left + width - buttonIconSize - titleIconMarginSmall * 2 - buttonIconSize, top + titleIconMarginSmall, buttonIconSize, buttonIconSize ), getContent( ResourceList.StaticIcons.Help ), helpSound ) )
                    {
                        // The window is cancelled first and only then is the help id handed to the
                        // callback, so the help view opens with this window already closed.
                        window.onCancel();
                        onHelpCallback.Invoke( window.getHelpId() );
                    }
                }
            }
            
            // Children start one margin in from the window's left edge and one margin below the
            // root item.
            left += iconMargin;
            top += iconMargin + root.getHeight();
            
            renderWindowItemChildren( window, root, left, top );
        }
        
        /// <summary>
        /// Lays children out top to bottom. Each child's x gets one more icon margin than the x
        /// passed in, so every level of nesting adds one margin of indentation. y moves by
        /// calculateTotalHeight, which accounts for the child's own descendants, so the next
        /// sibling starts below the whole subtree.
        /// </summary>
        private void renderWindowItemChildren( GuiWindow window, GuiWindowItem item, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            int childCount = item.getChildren().Count;
            for ( int childIndex = 0; childIndex < childCount; ++childIndex )
            {
                GuiWindowItem child = item.getChildren()[childIndex];
                
                // Drawing happens before y is advanced, so a child's top edge is the running sum
                // of the total heights of the siblings before it.
                renderWindowItem( window, child, x + iconMargin, y );
                
                y += child.calculateTotalHeight();
            }
        }
        
        /// <summary>
        /// Chooses drawing code from the item's runtime type. The checks are separate ifs rather
        /// than else-ifs, so an item that passes more than one type test is drawn by each matching
        /// branch, in the order listed.
        /// </summary>
        private void renderWindowItem( GuiWindow window, GuiWindowItem item, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            
            GuiLabelItem labelItem = item as GuiLabelItem;
            if ( labelItem != null )
            {
                renderLabelItem( window, labelItem, x, y );
            }
            
            GuiAmountSelector amountSelector = item as GuiAmountSelector;
            // Hidden amount selectors draw nothing themselves, but their children are still laid
            // out by the generic step at the end.
            if ( amountSelector != null && amountSelector.isVisible() )
            {
                renderAmountSelector( window, amountSelector, x, y );
            }
            
            GuiIndicatorItem indicatorItem = item as GuiIndicatorItem;
            if ( indicatorItem != null )
            {
                renderIndicatorItem( window, indicatorItem, x, y );
            }
            
            GuiHelpLinkItem helpLinkItem = item as GuiHelpLinkItem;
            if ( helpLinkItem != null )
            {
                renderHelpLink( window, helpLinkItem, x, y );
            }
            
            GuiResourceAmountsItem resourcesItem = item as GuiResourceAmountsItem;
            if ( resourcesItem != null )
            {
                reenderResourceAmountsItem( window, resourcesItem, x, y );
            }
            
            GuiConfirmItem confirmItem = item as GuiConfirmItem;
            if ( confirmItem != null )
            {
                renderConfirmItem( window, confirmItem, x, y );
            }
            
            GuiButtonItem buttonItem = item as GuiButtonItem;
            if ( buttonItem != null )
            {
                renderButtonItem( window, buttonItem, x, y );
            }
            
            GuiScrollTextItem textItem = item as GuiScrollTextItem;
            if ( textItem != null )
            {
                renderScrollTextItem( window, textItem, x, y );
            }
            
            GuiSectionItem sectionItem = item as GuiSectionItem;
            if ( sectionItem != null )
            {
                renderSectionItem( window, sectionItem, x, y );
            }
            
            GuiChartItem chartItem = item as GuiChartItem;
            if ( chartItem != null )
            {
                // The chart renderer is built when this object is constructed, unlike the menu and
                // info panel renderers, which are built lazily.
                mChartItemRenderer.render( this, window, chartItem, x, y );
            }
            
            GuiRowItem rowItem = item as GuiRowItem;
            if ( rowItem != null )
            {
                // prevX is the current indent relative to the window's left edge. The row's
                // remaining width is split evenly into max(child count, column count) cells. For
                // example, a window 400 wide, an indent of 30 and a margin of 10 give 360 / max(2,
                // 3) = 120 per cell, so two children leave the third cell empty.
                float prevX = x - window.getX();
                float width = (window.getWidth() - iconMargin - prevX) / Mathf.Max( rowItem.getChildren().Count, rowItem.getColumns() );
                // Every child of a row shares the same y. Each child also runs the full
                // renderWindowItem, so its own children still stack below it.
                foreach ( GuiWindowItem child in rowItem.getChildren() )
                {
                    renderWindowItem( window, child, x, y );
                    
                    x += width;
                }
            }
            
            // A grid fills columns left to right and wraps. Unlike a row, its cell width depends
            // only on the column count, so trailing cells in a partly filled last row stay empty.
            GuiGridItem gridItem = item as GuiGridItem;
            if ( gridItem != null )
            {
                float prevX = x - window.getX();
                int columns = gridItem.getColumns();
                float width = (window.getWidth() - iconMargin - prevX) / columns;
                int index = 0;
                
                x = window.getX() + prevX;
                foreach ( GuiWindowItem child in gridItem.getChildren() )
                {
                    renderWindowItem( window, child, x, y );
                    
                    x += width;
                    
                    // A row wraps after the child whose index is columns - 1 modulo columns. With
                    // 3 columns, that is after indices 2, 5 and 8. The next row starts lower by
                    // the height of the child that ended the row.
                    if ( index % columns == columns - 1 )
                    {
                        x = window.getX() + prevX;
                        y += child.getHeight();
                    }
                    
                    ++index;
                }
            }
            
            // Rows and grids have already placed their children across the width. Every other item
            // gets the standard vertical stack, which starts just below the item's own height.
            if ( rowItem == null && gridItem == null )
            {
                renderWindowItemChildren( window, item, x, y + item.getHeight() );
            }
        }
        
        /// <summary>
        /// Draws nothing if the item has no indicator. Otherwise the bar spans the window minus the
        /// current indent on both sides, but is never narrower than six times the item height.
        /// </summary>
        private void renderIndicatorItem( GuiWindow window, GuiIndicatorItem item, float x, float y )
        {
            float prevX = x - window.getX();
            if ( item.getIndicator() != null )
            {
                float width = Mathf.Max( window.getWidth() - prevX * 2, item.getHeight() * 6 );
                
                FontType fontType = FontType.Title;
                FontSize fontSize = FontSize.Large;
                // Items shorter than the medium icon size get the normal font instead of the large
                // title font, so the text still fits inside the bar.
                if ( item.getHeight() < GuiStyles.getIconSizeMedium() )
                {
                    fontType = FontType.Normal;
                    fontSize = FontSize.Normal;
                }
                
                renderIndicator( new Rect( x, y, width, item.getHeight() ), item.getIndicator(), getLabelStyle( fontSize, FontStyle.Bold, TextAnchor.UpperLeft, fontType ) );
            }
        }
        
        /// <summary>
        /// Draws a label in one of three modes: a checkbox, a clickable icon with a callback (with
        /// press-and-hold repeat), or plain text with an optional icon. The icon area is a square
        /// whose side is the item height.
        /// </summary>
        private void renderLabelItem( GuiWindow window, GuiLabelItem label, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            float width = label.getHeight();
            float height = width;
            
            // A copy of the style is made so the alignment and text colour can be set per label
            // without changing the shared label style.
            GUIStyle labelStyle = new GUIStyle( getLabelStyle( label.getFontSize(), FontStyle.Bold, TextAnchor.UpperLeft ) );
            labelStyle.alignment = TextAnchor.MiddleLeft;
            labelStyle.normal.textColor = label.getColor();
            
            // Turning GUI.enabled off greys out and blocks every control drawn until it is turned
            // back on at the end of this method.
            if ( !label.isEnabled() )
            {
                GUI.enabled = false;
            }
            
            if ( label.isCheckbox() )
            {
                // The click flips the tick state first, and the callback runs after that, so it
                // sees the new state.
                if ( renderButton( new Rect( x, y, height, height ), getContent( null, label.getIcon(), label.getTooltip() ), SoundList.getInstance().ButtonClickToggle ) )
                {
                    label.setTicked( !label.isTicked() );
                    
                    if ( label.hasCallback() )
                    {
                        label.invokeCallback();
                    }
                }
                
                if ( label.isTicked() )
                {
                    // The ticked state is shown as a highlight drawn over the button just drawn.
                    GUI.Label( new Rect( x, y, height, height ), getContent( ResourceList.getInstance().Ui.ButtonHighlight ), labelStyle );
                }
                
                if ( label.getText() != null )
                {
                    Vector2 textLabelSize = labelStyle.CalcSize( getContent( label.getText() ) );
                    // The text starts 1.2 heights to the right, leaving a fifth of the icon size
                    // as a gap after the square button.
                    GUI.Label( new Rect( x + height * 1.2f, y, textLabelSize.x, height ), getContent( label.getText(), null, label.getTooltip() ), labelStyle );
                }
            }
            else
            {
                if ( label.hasCallback() )
                {
                    // buttonWidth is the icon side plus the measured text width. It is used only
                    // as the text label's width; the clickable area stays the square buttonRect.
                    float buttonWidth = width + labelStyle.CalcSize( getContent( label.getText() ) ).x;
                    var buttonRect = new Rect( x, y, height, height );
                    // Press-and-hold repeat: pressing inside the square starts a new stopwatch at
                    // the default period and records this label's multi-click id.
                    if ( Util.isMouseOnRect( buttonRect ) )
                    {
                        if ( Input.GetMouseButtonDown( 0 ) )
                        {
                            mLastInvocationTime = new System.Diagnostics.Stopwatch();
                            mLastInvocationTime.Start();
                            mInvocationPeriodMillis = DefaultInvocationPeriodMillis;
                            mMultClikId = label.getMultiClickId();
                        }
                        
                        // Repeats only fire while the button is held over the label where the
                        // press started. A press that began elsewhere and is dragged over this
                        // label does not trigger its callback.
                        if ( Input.GetMouseButton( 0 ) && mMultClikId == label.getMultiClickId() )
                        {
                            tryInvocation( label );
                        }
                    }
                    
                    // A release anywhere on screen ends the hold, even outside this label, so the
                    // repeat cannot keep running.
                    if ( Input.GetMouseButtonUp( 0 ) )
                    {
                        mLastInvocationTime = null;
                        mMultClikId = null;
                    }
                    
                    GUI.Label( new Rect( x + height * 1.2f, y, buttonWidth, height ), getContent( label.getText(), null, label.getTooltip() ), labelStyle );
                    
                    // A plain click still fires once through the button. Extra calls during a hold
                    // come from tryInvocation, and only after the first period has passed.
                    if ( renderButton( buttonRect, getContent( null, label.getIcon(), label.getTooltip() ), label.getSoundDefinition() ) )
                    {
                        label.invokeCallback();
                    }
                }
                else
                {
                    // The width is the text plus the icon square, capped at the window's inner
                    // width and at the space left between x and the window's right margin. For
                    // example, with text 300, icon 32, window 400 at x offset 50 and margin 10:
                    // min(332, 380) = 332, then min(332, 340) = 332.
                    Vector2 textSize = labelStyle.CalcSize( getContent( label.getText() ) );
                    GUIContent content = getContent( label.getText(), label.getIcon(), label.getTooltip() );
                    float labelWidth = Mathf.Min( textSize.x + width, window.getWidth() - iconMargin * 2 );
                    labelWidth = Mathf.Min( labelWidth, window.getWidth() - (x - window.getX()) - iconMargin );
                    
                    // The slot background goes under the icon unless the label asks for no
                    // background.
                    if ( content.image != null && !label.hasFlag( GuiLabelItem.FlagNobackground ) )
                    {
                        GUI.DrawTexture( new Rect( x, y, height, height ), ResourceList.getInstance().Ui.Icon );
                    }
                    
                    GUI.Label( new Rect( x, y, labelWidth, height ), content, labelStyle );
                }
            }
            
            if ( !label.isEnabled() )
            {
                GUI.enabled = true;
            }
        }
        
        /// <summary>
        /// Fires the callback when the current period has passed since the last firing, then
        /// shortens the period by 10% down to the floor. repeatRate uses integer division. Starting
        /// at 250 ms, the period goes 250, 225, 202, 181 and so on, with 1 call per firing. From 48
        /// ms it gives 2 calls, from 24 ms 3 calls, and it stops shrinking at 18 ms, because 21
        /// shrinks to 18 and 18 is not above 20.
        /// </summary>
        private void tryInvocation( GuiLabelItem label )
        {
            // The null check covers a hold that was already ended by a mouse release.
            if ( mLastInvocationTime != null && mLastInvocationTime.ElapsedMilliseconds > mInvocationPeriodMillis )
            {
                mLastInvocationTime.Reset();
                mLastInvocationTime.Start();
                
                // The larger the MaxInvocationRate compared with the period, the more calls are
                // made per firing: 1 + 50 / 250 = 1, but 1 + 50 / 24 = 3.
                int repeatRate = 1 + MaxInvocationRate / mInvocationPeriodMillis;
                for ( int repeatIndex = 0; repeatIndex < repeatRate; ++repeatIndex )
                {
                    label.invokeCallback();
                }
                
                if ( mInvocationPeriodMillis > MinInvocationPeriodMillis )
                {
                    mInvocationPeriodMillis = 9 * mInvocationPeriodMillis / 10;
                }
            }
        }
        
        /// <summary>
        /// Lays out a minus button, a text label and a plus button in one line. GUI.enabled follows
        /// the selector during drawing and is always set back to true afterwards. With a height of
        /// 32, the margin is 8, the label starts at x + 40 and the plus button at x + 80.
        /// </summary>
        private void renderAmountSelector( GuiWindow window, GuiAmountSelector selector, float x, float y )
        {
            GUI.enabled = selector.isEnabled();
            
            float height = selector.getHeight();
            float margin = height * 0.25f;
            if ( renderButton( new Rect( x, y, height, height ), new GUIContent( "-" ) ) )
            {
                selector.onMinus();
            }
            x += height + margin;
            
            GUI.Label( new Rect( x, y, height * 1.75f, height ), new GUIContent( selector.getText(), selector.getTooltip() ), getLabelStyle( FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleLeft ) );
            x += height + margin;
            
            // Percentage selectors get an extra half-height gap before the plus button, making
            // room for longer text.
            if ( selector.hasFlag( GuiAmountSelector.FlagShowPercentages ) )
            {
                x += height * 0.5f;
            }
            
            if ( renderButton( new Rect( x, y, height, height ), new GUIContent( "+" ) ) )
            {
                selector.onPlus();
            }
            
            GUI.enabled = true;
        }
        
        private void renderHelpLink( GuiWindow window, GuiHelpLinkItem helpLinkItem, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            float height = helpLinkItem.getHeight();
            
            // The icon is drawn over the standard slot background in a square as tall as the item.
            if ( helpLinkItem.getIcon() != null )
            {
                Rect slotRect = new Rect( x, y, height, height );
                GUI.DrawTexture( slotRect, ResourceList.getInstance().Ui.Icon );
                
                GUI.DrawTexture( slotRect, helpLinkItem.getIcon() );
            }
            
            if ( helpLinkItem.getIcon() != null )
            {
                // With an icon, the button starts just to the right of the icon square; without
                // one, it starts at x.
                x += helpLinkItem.getHeight();
            }
            
            float width = window.getWidth() * 0.25f;
            float buttonHeight = height;
            
            // The help button is a quarter of the window wide. The aspect ratio is passed so
            // GuiStyles can pick a matching button style, and the copy keeps the padding and
            // clipping changes local.
            GUIStyle style = new GUIStyle( GuiStyles.getInstance().getButtonStyle( FontSize.Normal, FontStyle.Bold, width / buttonHeight ) );
            style.padding.left = iconMargin;
            style.padding.right = iconMargin;
            style.alignment = TextAnchor.MiddleLeft;
            style.clipping = TextClipping.Clip;
            
            GUIContent helpContent = new GUIContent( helpLinkItem.getText() );
            // Text too wide for the button gets one 10% font reduction. Anything still too long is
            // cut off by the Clip setting rather than shrunk further.
            if ( style.CalcSize( helpContent ).x > (width - style.margin.left * 2) )
            {
                style.fontSize = style.fontSize * 9 / 10;
            }
            
            // The help callback runs before the menu-switch sound plays.
            if ( GUI.Button( new Rect( x, y, width, buttonHeight ), helpContent, style ) )
            {
                helpLinkItem.invokeHelpCallback();
                AudioPlayer.getInstance().play( SoundListMenu.getInstance().ButtonClickMenuSwitch );
            }
        }
        
        /// <summary>
        /// Draws a single large button centred in the window and calls the item's callback when it
        /// is clicked. A disabled item greys the button and blocks the click, and GUI.enabled is
        /// always back to true on exit.
        /// </summary>
        private void renderButtonItem( GuiWindow window, GuiButtonItem buttonItem, float x, float y )
        {
            GUIContent content = new GUIContent();
            content.text = buttonItem.getText();
            float height = buttonItem.getHeight();
            
            if ( !buttonItem.isEnabled() )
            {
                GUI.enabled = false;
            }
            
            // Width is the window width minus the indent on both sides, capped at seven heights,
            // then rounded down to a whole number of heights. Window 400, indent 20, height 50:
            // min(360, 350) = 350, which is exactly 7 heights. Height 60: min(360, 420) = 360,
            // floor(6) = 6, which gives 360.
            float width = window.getWidth() - (x - window.getX()) * 2;
            width = Mathf.Min( width, height * 7 );
            float scale = Mathf.Floor( width / height );
            width = scale * height;
            
            // The button is centred on the whole window, whatever the indent passed in as x.
            Rect backgroundRect = new Rect( window.getX() + (window.getWidth() - width) * 0.5f, y, width, height );
            if ( renderBigButton( backgroundRect, buttonItem.getText(), FontSize.Large, buttonItem.getSoundDefinition() ) )
            {
                buttonItem.callback();
            }
            
            GUI.enabled = true;
        }
        
        /// <summary>
        /// Draws rich text in an area that is as wide as the window allows and as tall as the item,
        /// optionally framed by a box. A scroll view is only used when the wrapped text is taller
        /// than the area.
        /// </summary>
        private void renderScrollTextItem( GuiWindow window, GuiScrollTextItem textItem, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            
            GUIContent content = new GUIContent( textItem.getText() );
            GUIStyle style = getLabelStyle( FontSize.Large, FontStyle.Normal, TextAnchor.UpperLeft  );
            style.richText = true;
            
            Rect windowRect = new Rect( x, y, window.getWidth() - iconMargin * 2 - (x - window.getX()), textItem.getHeight() );
            // For a boxed item, the text area shrinks by one margin on every side so the text
            // stays inside the frame.
            if ( textItem.isBoxed() )
            {
                GUI.Box( windowRect, string.Empty, getBoxStyle() );
                
                windowRect.x += iconMargin;
                windowRect.y += iconMargin;
                windowRect.width -= iconMargin * 2;
                windowRect.height -= iconMargin * 2;
            }
            
            Rect contentsRect = windowRect;
            // The content is measured four margins narrower than the view, leaving room for the
            // scroll bar.
            contentsRect.width = windowRect.width - iconMargin * 4;
            contentsRect.height = style.CalcHeight( content, contentsRect.width );
            
            bool hasScrolling = contentsRect.height > windowRect.height;
            if ( hasScrolling )
            {
                // The scroll position is read from the item and written back each frame, which
                // keeps the user's scroll offset between frames.
                textItem.setScrollPosition( GUI.BeginScrollView( windowRect, textItem.getScrollPosition(), contentsRect ) );
                GUI.Label( contentsRect, content, style );
                GUI.EndScrollView();
            }
            else
            {
                GUI.Label( windowRect, content, style );
            }
        }
        
        /// <summary>
        /// Draws a titled box across the window's inner width, tall enough for the section and all
        /// its children minus one margin. renderWindowItem calls this before recursing into the
        /// children, so the children are drawn on top of the box.
        /// </summary>
        private void renderSectionItem( GuiWindow window, GuiSectionItem sectionItem, float x, float y )
        {
            int iconMargin = GuiStyles.getIconMargin();
            
            GUIStyle inverseBoxStyle = getBoxStyle( FontSize.Large, FontStyle.Normal, FontType.Title );
            
            float height = sectionItem.calculateTotalHeight() - GuiStyles.getIconMargin();
            GUI.Box( new Rect( window.getX() + iconMargin, y, window.getWidth() - iconMargin * 2, height ), sectionItem.getText(), inverseBoxStyle );
        }
        
        private void reenderResourceAmountsItem( GuiWindow window, GuiResourceAmountsItem item, float x, float y )
        {
            // Passes the item's amounts to the boxed, unlimited form of renderResourceAmounts at
            // the item's position.
            renderResourceAmounts( item.getResourceAmounts(), x, y );
        }
        
        /// <summary>
        /// Yes and No buttons, each 2.5 heights wide and three quarters of the item height tall,
        /// centred at 72.5% and 27.5% of the window width. For a window 400 wide and height 40, the
        /// buttons are 100 wide, with No at x + 60 and Yes at x + 240.
        /// </summary>
        private void renderConfirmItem( GuiWindow window, GuiConfirmItem confirmItem, float x, float y )
        {
            float height = confirmItem.getHeight();
            float width = height * 2.5f;
            float buttonHeight = height * 0.75f;
            
            float noX = window.getX()  + window.getWidth() * 0.275f - width * 0.5f;
            float yesX = window.getX() + window.getWidth() * 0.725f - width * 0.5f;
            
            // The silent flag passes NoSound explicitly. Null makes renderButton fall back to its
            // default click sound.
            SoundDefinition yesSound = confirmItem.hasFlag( GuiConfirmItem.FlagSilentYes ) ? SoundDefinition.NoSound : null;
            if ( renderButton( new Rect( yesX, y, width, buttonHeight ), StringList.get( "yes" ), yesSound ) )
            {
                confirmItem.callback();
            }
            
            if ( renderButton( new Rect( noX, y, width, buttonHeight ), StringList.get( "no" ) ) )
            {
                // No closes the window instead of calling the item's callback.
                window.onCancel();
            }
        }
        
        /// <summary>
        /// Unity's GUI.tooltip holds the tooltip of the control under the mouse, so this must run
        /// after the frame's other controls are drawn. The timer counts up while a tooltip is
        /// hovered and shows it after 0.5 s. With no tooltip, the timer decays at half speed: after
        /// 0.8 s of hovering and a 0.2 s gap, 0.7 s remains, so the next tooltip appears at once.
        /// </summary>
        public void renderTooltip()
        {
            if ( GUI.tooltip.Length > 0 )
            {
                mTooltipTimer += Time.deltaTime;
                if ( mTooltipTimer > 0.5f )
                {
                    GUIStyle style = getTooltipStyle();
                    string text = GUI.tooltip;
                    // These sizes only serve to keep the tooltip on screen. It is capped at 20% of
                    // the screen width and pushed left or up when it would cross the right or
                    // bottom edge.
                    float width = Mathf.Min( style.CalcSize( getContent( text ) ).x, Screen.width * 0.2f );
                    float height = style.CalcHeight( getContent( text ), width );
                    
                    Vector2 mousePos = Event.current.mousePosition;
                    float left = Mathf.Min( mousePos.x, Screen.width - width );
                    float top = Mathf.Min( Event.current.mousePosition.y + 20, Screen.height - height );
                    
                    // A tooltip starting with the build prefix carries a buildable name after the
                    // prefix. That name is used for a lookup and drawn as a rich card instead of
                    // plain text.
                    if ( text.StartsWith( "(Build)" ) )
                    {
                        renderBuildableTooltip( left, top, text.Substring( "(Build)".Length ) );
                    }
                    else
                    {
                        renderTextTooltip( left, top, text );
                    }
                }
            }
            else
            {
                if ( mTooltipTimer > 0 )
                {
                    mTooltipTimer -= Time.deltaTime * 0.5f;
                }
            }
        }
        
        /// <summary>
        /// Draws the plain text tooltip in a box whose width is the text width, capped at 20% of
        /// the screen width. Longer text wraps to the height that CalcHeight gives for that width.
        /// </summary>
        private void renderTextTooltip( float x, float y, string text )
        {
            GUIStyle style = getTooltipStyle();
            GUIContent content = getContent( text );
            float width = Mathf.Min( style.CalcSize( content ).x, Screen.width * 0.2f );
            float height = style.CalcHeight( content, width );
            
            GUI.Box( new Rect( x, y, width, height ), text, style );
        }
        
        /// <summary>
        /// Builds a tooltip card for a module type, or failing that a component type, found by
        /// name. The card shows the name, the description, the costs and a dead-end marker. All
        /// sizes are worked out first so the frame box can be drawn before its contents.
        /// </summary>
        private void renderBuildableTooltip( float x, float y, string buildableName )
        {
            int iconMargin = GuiStyles.getIconMargin();
            
            GUIStyle style = getLabelStyle( FontSize.Normal, FontStyle.Bold );
            string name = null;
            string description = null;
            ResourceAmounts constructionCosts = null;
            ResourceAmounts minConstructionCosts = null;
            bool unbuildable = false;
            
            ModuleType moduleType = TypeList<ModuleType, ModuleTypeList>.find( buildableName );
            if ( moduleType != null )
            {
                int minSize = moduleType.getMinSize();
                int maxSize = moduleType.getMaxSize();
                name = moduleType.getName();
                constructionCosts = moduleType.calculateCost( minSize );
                // For modules with a range of sizes, the first cost set uses the minimum size and
                // the second uses the maximum size. The cost row then shows each resource as a
                // range from the first amount to the second.
                if ( minSize != maxSize )
                {
                    minConstructionCosts = moduleType.calculateCost( maxSize );
                }
                unbuildable = moduleType.hasFlag( ModuleType.FlagDeadEnd );
                description = moduleType.getTooltip();
            }
            else
            {
                ComponentType componentType = TypeList<ComponentType, ComponentTypeList>.find( buildableName );
                if ( componentType != null )
                {
                    name = componentType.getName();
                    constructionCosts = componentType.getConstructionCosts();
                    description = componentType.getTooltip();
                }
            }
            
            GUIContent nameContent = getContent( name );
            Vector2 nameSize = style.CalcSize( nameContent );
            // The card is at least 10% of the screen width wide, or wider when the name needs it.
            float width = Mathf.Max( nameSize.x, Screen.width * 0.1f );
            float nameHeight = style.CalcHeight( nameContent, width );
            float lineMargin = GuiStyles.getIconMargin() * 0.75f;
            float height = nameHeight + lineMargin;
            float iconSize = GuiStyles.getIconSizeSmall();
            if ( constructionCosts != null )
            {
                height += iconSize + lineMargin;
                // The cost row needs 2.5 small icons of width per resource. Five resources at an
                // icon size of 32 need at least 400.
                width = Mathf.Max( width, iconSize * 2.5f * constructionCosts.getCount() );
            }
            if ( unbuildable )
            {
                height += iconSize + lineMargin;
            }
            float descriptionHeight = 0;
            if ( description != null )
            {
                float descriptionWidth = style.CalcSize( getContent( description ) ).x + GuiStyles.getIconSizeSmall() + lineMargin;
                // The description may widen the card to at most 1.75 times its current width, and
                // it wraps beyond that. Width 200 with a 500 wide description gives min(500, 350)
                // = 350.
                width = Mathf.Max( width, Mathf.Min( descriptionWidth, width * 1.75f ) );
                
                descriptionHeight = style.CalcHeight( getContent( description ), width ) + lineMargin;
                height += descriptionHeight;
            }
            
            GUIStyle boxStyle = getTooltipStyle();
            // The frame is padded by lineMargin on every side, and the content starts at that
            // inset.
            GUI.Box( new Rect( x, y, width + lineMargin * 2, height + lineMargin * 2 ), string.Empty, boxStyle );
            x += lineMargin;
            y += lineMargin;
            
            GUI.Label( new Rect( x, y, width, height ), name, style );
            y += nameHeight + iconMargin;
            
            if ( description != null )
            {
                GUI.Label( new Rect( x, y, width, descriptionHeight ), description, style );
                y += descriptionHeight;
            }
            
            if ( constructionCosts != null )
            {
                renderResourceAmounts( constructionCosts, minConstructionCosts, x, y, false );
                
                y += iconSize + lineMargin;
            }
            
            if ( unbuildable )
            {
                // The dead-end marker is an icon-only description item with empty text.
                DescriptionItem item = new DescriptionItem( string.Empty, ResourceList.StaticIcons.DeadEnd );
                renderDescriptionItem( x, y, item );
            }
        }
        
        /// <summary>
        /// Draws the top-right status panel: a frame as wide as 45% of the screen height, holding
        /// colonist and bot counts followed by the time and wind indicators, left to right. The
        /// panel-switch button is drawn last, on top.
        /// </summary>
        public void renderGeneralPanel( GuiGeneralPanel generalPanel, GuiDefinitions.Callback callback )
        {
            int halfIconMargin = GuiStyles.getIconMargin() / 2;
            int iconSizeSmall = GuiStyles.getIconSizeSmall();
            
            EnvironmentManager environment = EnvironmentManager.getInstance();
            GUIStyle countStyle = getLabelStyle( FontSize.Normal, FontStyle.Bold, TextAnchor.LowerLeft );
            
            float panelWidth = Screen.height * 0.45f;
            float panelHeight = GuiStyles.getIconSize();
            float left = Screen.width - panelWidth - halfIconMargin;
            float top = halfIconMargin;
            float labelTop = top + halfIconMargin * 2;
            float labelHeight = iconSizeSmall;
            float indicatorWidth = panelWidth * 0.25f;
            float indicatorTop = labelTop;
            
            ResourceList resourceList = ResourceList.getInstance();
            
            // Render background frame.
            renderBigBox( new Rect( left, top, panelWidth, panelHeight ), true );
            
            left += halfIconMargin * 3;
            
            // Render colonist count.
            Rect colonistRect = new Rect( left, labelTop, iconSizeSmall, iconSizeSmall );
            // The slot background is drawn at icon size first. Then the rect is widened 2.25 times
            // so the label can show the icon with the count text beside it.
            GUI.DrawTexture( colonistRect, resourceList.Ui.Icon );
            colonistRect.width *= 2.25f;
            GUI.Label( colonistRect, getContent( generalPanel.getColonistCountString(), resourceList.Icons.Male, StringList.get( "colonists" ) ), countStyle );
            left += colonistRect.width + halfIconMargin;
            
            // Render bot count.
            Rect botRect = new Rect( left, labelTop, iconSizeSmall, iconSizeSmall );
            GUI.DrawTexture( botRect, resourceList.Ui.Icon );
            botRect.width *= 2.25f;
            GUI.Label( botRect, getContent( generalPanel.getBotCountString(), resourceList.Icons.Bot, StringList.get( "bots" ) ), countStyle );
            left += botRect.width + halfIconMargin;
            
            // Render time indicator.
            renderIndicator( new Rect( left, indicatorTop, indicatorWidth, labelHeight ),
                             environment.getTimeIndicator(), countStyle );
            // The wind indicator sits after the time indicator with a full margin gap between
            // them.
            left += indicatorWidth + halfIconMargin * 2;
            
            // Render wind indicator.
            renderIndicator( new Rect( left, indicatorTop, indicatorWidth, labelHeight ),
                             environment.getWindIndicator(), countStyle );
            
            renderSwitchPanelButton( callback );
        }
        
        /// <summary>
        /// Draws the scrolling news ticker along the bottom of the screen when it is visible. The
        /// show/hide arrow button is drawn in both states.
        /// </summary>
        public void renderTicker( GuiTicker ticker )
        {
            int halfIconMargin = GuiStyles.getIconMargin() / 2;
            
            if ( ticker.isVisible() )
            {
                float iconSize = GuiStyles.getIconSizeSmall();
                float height = iconSize + iconSize * 0.25f;
                float top = Screen.height - iconSize * 2.0f;
                // Items are spaced getMaxOffset apart, and getOffset shifts them left by a
                // fraction of that spacing. With offset 0.5 and spacing 300, the first item starts
                // at -150 and the second at 150.
                float offset = -ticker.getOffset() * ticker.getMaxOffset();
                
                // Render background box.
                GUI.Box( new Rect( -10, top, Screen.width + 20, height ), string.Empty, getBoxStyle() );
                
                int itemCount = ticker.getItemCount();
                GUIStyle labelStyle = getLabelStyle( FontSize.Large, FontStyle.Bold );
                Texture2D textureIcon = ResourceList.getInstance().Ui.Icon;
                
                // Icons and text are centred vertically in the strip, which is 1.25 icons tall.
                top += (height - iconSize) * 0.5f;
                
                for ( int itemIndex = 0; itemIndex < itemCount; ++itemIndex )
                {
                    GuiTickerItem item = ticker.getItem( itemIndex );
                    
                    GUI.DrawTexture( new Rect( offset, top, iconSize, iconSize ), textureIcon );
                    GUI.Label( new Rect( offset, top, labelStyle.CalcSize( item.getContent() ).x, iconSize ), item.getContent(), labelStyle );
                    offset += ticker.getMaxOffset();
                }
            }
            
            // The arrow texture shows the direction the ticker will move when clicked: down while
            // visible, up while hidden.
            Texture2D arrowTexture = ticker.isVisible() ? ResourceList.getInstance().TextureTickerArrowDown : ResourceList.getInstance().TextureTickerArrowUp;
            float arrowCenter = Screen.width * 0.5f;
            float arrowWidth = GuiStyles.getIconSize();
            float arrowHeight = arrowWidth * 0.25f;
            if ( renderButton( new Rect( arrowCenter - arrowWidth * 0.5f, Screen.height - arrowHeight - halfIconMargin, arrowWidth, arrowHeight ), arrowTexture ) )
            {
                ticker.setVisible( !ticker.isVisible() );
            }
        }
        
        /// <summary>
        /// Draws the top-right resource panel as a grid of icon, amount and trend arrow, then the
        /// panel-switch button. The frame size comes from the total resource count, while the cells
        /// drawn come from the panel's own info list.
        /// </summary>
        public void renderResourcePanel( GuiResourcePanel resourcePanel, GuiDefinitions.Callback callback )
        {
            float panelMargin = GuiStyles.getIconMargin() * 0.75f;
            float iconSizeSmall = GuiStyles.getIconSizeSmall();
            
            ResourceAmounts resourceTotals = Resource.getTotalAmounts();
            
            int columns = resourcePanel.getColumns();
            // Width scales with the screen height, with a quarter of 30% of the screen height per
            // column. Four columns on a 1080-pixel-high screen give 324.
            float panelWidth = Screen.height * 0.3f * columns * 0.25f;
            float left = Screen.width - panelWidth - GuiStyles.getIconMargin() * 0.5f;
            float top = GuiStyles.getIconMargin() * 0.5f + resourcePanel.getYOffset();
            // Rounds up to whole rows without floating point. 10 resources in 4 columns give (10 -
            // 1) / 4 + 1 = 3 rows.
            int rows = (resourceTotals.getCount() - 1) / columns + 1;
            float lineHeight = iconSizeSmall + panelMargin;
            float panelHeight = rows * lineHeight + panelMargin * 2;
            float evolutionIconSize = iconSizeSmall * 0.5f;
            float evolutionIconOffset = evolutionIconSize * 0.5f;
            float columnWidth = (panelWidth - panelMargin * 2) / columns;
            
            // Render background.
            renderBigBox( new Rect( left, top, panelWidth, panelHeight ), true, resourcePanel.getYOffset() != 0 );
            
            // Render resource amounts.
            left += panelMargin * 1.5f;
            // The inner content starts 1.5 margins in from the frame on both axes.
            top += panelMargin * 1.5f;
            
            GUIStyle labelStyle = getLabelStyle( FontSize.Normal, FontStyle.Bold, TextAnchor.LowerLeft );
            StatsCollector statsCollector = StatsCollector.getInstance();
            
            float x = left;
            float y = top;
            int colIndex = 0;
            Rect amountRect = new Rect( 0, 0, columnWidth, iconSizeSmall );
            Rect evolutionIconRect = new Rect( 0, 0, evolutionIconSize, evolutionIconSize );
            
            int infoCount = resourcePanel.getResourceInfoCount();
            for ( int infoIndex = 0; infoIndex < infoCount; ++infoIndex )
            {
                ResourceInfo info = resourcePanel.getResourceInfo( infoIndex );
                
                // Render evolution.
                int evolution = statsCollector.getEvolution( info.getResourceType().GetType() );
                // The sign of the stats evolution picks a down or up arrow. Zero draws no arrow.
                Texture2D evolutionTexture = null;
                if ( evolution < 0 )
                {
                    evolutionTexture = ResourceList.StaticIcons.EvolutionDown;
                }
                else if ( evolution > 0 )
                {
                    evolutionTexture = ResourceList.StaticIcons.EvolutionUp;
                }
                
                GUIContent infoContent = info.getContent();
                amountRect.x = x;
                amountRect.y = y;
                GUI.DrawTexture( new Rect( amountRect.x, amountRect.y, amountRect.height, amountRect.height ), ResourceList.getInstance().Ui.Icon );
                GUI.Label( amountRect, infoContent, labelStyle );
                if ( evolutionTexture != null )
                {
                    // The arrow is half the icon size and sits over the top-right corner of the
                    // icon slot, half outside it.
                    evolutionIconRect.x = amountRect.x + iconSizeSmall - evolutionIconOffset;
                    evolutionIconRect.y = amountRect.y - evolutionIconOffset;
                    GUI.DrawTexture( evolutionIconRect, evolutionTexture );
                }
                
                ++colIndex;
                // After columns cells, x returns to the left edge and y moves down one line;
                // otherwise x moves one column right.
                if ( colIndex == columns )
                {
                    x = left;
                    y += lineHeight;
                    colIndex = 0;
                }
                else
                {
                    x += columnWidth;
                }
            }
            
            renderSwitchPanelButton( callback );
        }
        
        /// <summary>
        /// Draws a small switch button near the top-right corner of the screen with the switch
        /// textures for its three states. A click calls the callback with a null argument.
        /// </summary>
        private void renderSwitchPanelButton( GuiDefinitions.Callback callback )
        {
            float size = GuiStyles.getIconSizeSmall();
            int iconMargin = GuiStyles.getIconMargin();
            GUIContent switchContent = getContent( null, null, StringList.get( "tooltip_switch_panel" ) );
            GUIStyle switchStyle = GuiStyles.getInstance().getButtonStyle( FontSize.Normal, FontStyle.Normal, 1.0f );
            
            ResourceList resourceList = ResourceList.getInstance();
            switchStyle.normal.background = resourceList.Ui.ButtonSwitch;
            switchStyle.hover.background = resourceList.Ui.ButtonSwitchHover;
            switchStyle.active.background = resourceList.Ui.ButtonSwitchActive;
            
            if ( GUI.Button( new Rect( Screen.width - size * 0.75f - iconMargin, iconMargin - size * 0.25f, size, size ), switchContent, switchStyle ) )
            {
                callback.Invoke( null );
            }
        }
        
        /// <summary>
        /// Draws a horizontal bar indicator. The icons take square slots on the left, a small gap
        /// follows, and the bar takes 70% of the remaining height, centred. Text is drawn over the
        /// middle with a drop shadow. For a 200×30 rect with one icon, the bar starts 34 in, is 166
        /// wide, 4.5 down and 21 tall.
        /// </summary>
        public void renderIndicator( Rect rect, Indicator indicator, GUIStyle style )
        {
            // getUiRatio sets the filled fraction. Because borderSize is 0, the fill covers ratio
            // times the full bar width.
            float ratio = indicator.getUiRatio();
            float borderSize = 0;
            float iconMargin = rect.width * 0.02f;
            
            string text = indicator.getText();
            
            // Render tooltip.
            GUI.Label( rect, getContent( null, null, indicator.getTooltip() ) );
            
            // Render icons.
            int iconCount = indicator.getIconCount();
            // Each icon uses the current height as its width and shrinks the remaining rect by
            // that amount, so the bar gets whatever width the icons leave.
            for ( int iconIndex = 0; iconIndex < iconCount; ++iconIndex )
            {
                Texture2D icon = indicator.getIcon( iconIndex );
                Rect iconRect = rect;
                iconRect.width = iconRect.height;
                GUI.DrawTexture( iconRect, ResourceList.getInstance().Ui.Icon );
                GUI.DrawTexture( iconRect, icon );
                rect.x += iconRect.width;
                rect.width -= iconRect.width;
            }
            rect.x += iconMargin;
            rect.width -= iconMargin;
            
            // Adjust bar rect.
            rect.y += rect.height * 0.15f;
            rect.height *= 0.7f;
            
            // Render bar.
            float aspectRatio = rect.width / rect.height;
            // The aspect ratio is passed so GuiStyles can return a background texture that matches
            // the bar's proportions.
            GUI.DrawTexture( rect, GuiStyles.getInstance().getBarBackgroundTexture( aspectRatio ) );
            Texture2D barTexture = ResourceList.getInstance().TextureBar;
            
            // The tint applies to the fill only, and GUI.color is changed twice more below for the
            // text.
            GUI.color = indicator.getColor();
            var barRect = new Rect( rect.x + borderSize, rect.y + borderSize,
                                         (rect.width - borderSize * 2) * ratio,
                                          rect.height - borderSize * 2 );
            GUI.DrawTexture( barRect, barTexture );
            
            // Render label.
            rect.y -= iconMargin;
            // The text area grows back by the gap on both sides before centring, so the text is
            // centred on a slightly taller box than the bar.
            rect.height += iconMargin * 2;
            
            Vector2 textSize = style.CalcSize( getContent( text ) );
            rect.x = rect.x + rect.width * 0.5f - textSize.x * 0.5f;
            rect.y = rect.y + rect.height * 0.5f - textSize.y * 0.5f;
            // A black copy one pixel down and right is drawn first. Then the white copy goes on
            // top at the original spot, and GUI.color is left white afterwards.
            GUI.color = Color.black;
            rect.x += 1;
            rect.y += 1;
            GUI.Label( rect, text, style );
            GUI.color = Color.white;
            rect.x -= 1;
            rect.y -= 1;
            GUI.Label( rect, text, style );
        }
        
        /// <summary>
        /// Vertical counterpart of renderIndicator. A square icon sits below the bar area, and the
        /// bar is 70% of the rect width, centred, filling from the bottom upwards. It reads
        /// getRatio rather than getUiRatio and draws no text.
        /// </summary>
        public void renderIndicatorVertical( Rect rect, Indicator indicator, GUIStyle style )
        {
            float ratio = indicator.getRatio();
            float borderSize = rect.width * 0.05f;
            float iconMargin = rect.width * 0.05f;
            
            // Render tooltip.
            GUIContent content = new GUIContent();
            content.tooltip = indicator.getTooltip();
            GUI.Label( rect, content );
            
            // Render icon.
            Rect iconRect = rect;
            // The icon is square, as wide as the rect, and pushed to the bottom plus two icon
            // margins.
            iconRect.height = iconRect.width;
            iconRect.y += rect.height - iconRect.height + iconMargin;
            iconRect.y += iconMargin;
            GUI.DrawTexture( iconRect, ResourceList.getInstance().Ui.Icon );
            GUI.DrawTexture( iconRect, indicator.getIcon() );
            rect.x += rect.width * 0.15f;
            rect.width *= 0.7f;
            
            // Adjust bar rect.
            rect.height -= iconRect.height + iconMargin * 2;
            
            // Render bar.
            float aspectRatio = rect.height / rect.width;
            // Height divided by width is passed here, the inverse of the horizontal version, so
            // the vertical background texture matches the bar shape.
            GUI.DrawTexture( rect, GuiStyles.getInstance().getVerticalBarBackgroundTexture( aspectRatio ) );
            GUI.color = indicator.getColor();
            Texture2D barTexture = ResourceList.getInstance().TextureBarVertical;
            // The fill is anchored at the bottom. With ratio 0.25 and a 100-high bar, it starts 75
            // down and is 25 tall, before the border inset.
            float y = rect.y + (1 - ratio) * rect.height;
            float barHeight = ratio * rect.height;
            var barRect = new Rect( rect.x + borderSize, y + borderSize, rect.width - borderSize * 2, barHeight - borderSize * 2 );
            GUI.DrawTexture( barRect, barTexture );
            GUI.color = Color.white;
        }

        /// <summary>
        /// Draws an icon with a bold text label and returns the total width used, so callers can
        /// place the next item to the right. The text is measured before the content is fetched
        /// again with the icon, because getContent reuses one instance and would overwrite it.
        /// </summary>
        public float renderDescriptionItem( float x, float y, DescriptionItem descriptionItem )
        {
            float iconSize = GuiStyles.getIconSizeSmall();
            GUIContent content = getContent( descriptionItem.getText() );
            GUIStyle style = getLabelStyle( FontSize.Normal, FontStyle.Bold );
            
            float descriptionWidth = style.CalcSize( content ).x + iconSize + GuiStyles.getIconMargin();
            content = getContent( descriptionItem.getText(), descriptionItem.getIcon(), descriptionItem.getTooltip() );
            
            GUI.DrawTexture( new Rect( x, y, iconSize, iconSize ), ResourceList.getInstance().Ui.Icon );
            GUI.Label( new Rect( x, y, descriptionWidth, iconSize ), content, style );
            
            return descriptionWidth;
        }

        /// <summary>
        /// Draws resource icons left to right, with tooltips that show the resource name, prefixed
        /// with "hint: " when a hint is given. In alternative mode, a half-width "|" separator goes
        /// between icons but not after the last. A null list draws nothing.
        /// </summary>
        public void renderResourceConsumption( List<ResourceType> resources, float x, float y, string hint, bool alternative )
        {
            int resourceCount = resources == null ? 0 : resources.Count;
            int iconSize = GuiStyles.getIconSizeSmall();
            for ( int resourceIndex = resourceCount, i = 0; i < resourceIndex; ++i )
            {
                Texture2D icon = (i >= resourceCount) ? ResourceList.getInstance().TextureSlot : resources[i].getIcon();
                string tooltip = (i >= resourceCount) ? string.Empty : resources[i].getName();
                if ( hint != null )
                {
                    tooltip = hint + ": " + tooltip;
                }
                
                renderIcon( x, y, iconSize, icon, tooltip );

                x += iconSize;

                if ( alternative && i < resourceIndex - 1 )
                {
                    float width = iconSize * 0.5f;
                    GUI.Label( new Rect( x, y, width, iconSize ), "|", getLabelStyle( FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleCenter ) );
                    x += width;
                }
            }
        }
        
        /// <summary>
        /// Draws production icons at a fixed stride of one icon size. Tooltips are built the same
        /// way as for consumption.
        /// </summary>
        public void renderItemProduction( List<ProductionItem> items, float x, float y, string hint )
        {
            int itemCount = items == null ? 0 : items.Count;
            int iconSize = GuiStyles.getIconSizeSmall();
            for ( int itemIndex = 0; itemIndex < itemCount; ++itemIndex )
            {
                Texture2D icon = items[itemIndex].getResourceType().getIcon();
                string tooltip = items[itemIndex].getName();
                if ( hint != null )
                {
                    tooltip = hint + ": " + tooltip;
                }
                
                renderIcon( x + itemIndex * iconSize, y, iconSize, icon, tooltip );
            }
        }

        /// <summary>
        /// The background defaults to the standard slot icon. With a tooltip, the icon is drawn
        /// through a label so Unity records the tooltip on hover; with a null tooltip, it is drawn
        /// as a bare texture and gives no hover text.
        /// </summary>
        public void renderIcon( float x, float y, int size, Texture2D texture, string tooltip, Texture2D background = null )
        {
            if ( background == null )
            {
                background = ResourceList.getInstance().Ui.Icon;
            }
            
            Rect iconRect = new Rect( x, y, size, size );
            GUI.DrawTexture( iconRect, background );
            if ( tooltip != null )
            {
                GUI.Label( iconRect, getContent( null, texture, tooltip ), getLabelStyle() );
            }
            else
            {
                GUI.DrawTexture( iconRect, texture );
            }
        }
        
        /// <summary>
        /// Boxed form without upper bounds: each resource shows only its single amount.
        /// </summary>
        public void renderResourceAmounts( ResourceAmounts amounts, float x, float y, int limit = int.MaxValue )
        {
            renderResourceAmounts( amounts, null, x, y, true, limit );
        }
        
        /// <summary>
        /// Draws resources in a row with a fixed width per item. When drawBox is set, a frame is
        /// drawn first, titled with the amounts' name if it has one. limit caps how many resources
        /// are drawn and sized. Three resources with icon 32 and margin 8 give 88 per item and a
        /// frame 264 wide.
        /// </summary>
        public void renderResourceAmounts( ResourceAmounts amounts, ResourceAmounts maxAmounts, float x, float y, bool drawBox, int limit = int.MaxValue )
        {
            float iconSize = GuiStyles.getIconSizeSmall();
            int iconMargin = GuiStyles.getIconMargin();

            string name = amounts.getName();
            
            float xIndent = x;
            float itemWidth = iconSize * 2.5f + iconMargin;
            GUIStyle style = new GUIStyle( getLabelStyle( FontSize.Large, FontStyle.Bold ) );
            GUIStyle boxStyle = getBoxStyle( FontSize.Large, FontStyle.Bold );
            style.alignment = TextAnchor.MiddleLeft;
            // The margin is zeroed on this copy so CalcSize and the label rects line up exactly
            // with the slot backgrounds.
            style.margin = new RectOffset( 0, 0, 0, 0 );
            
            float yIndent = 0;
            float xMargin = 0;
            
            if ( drawBox )
            {
                xMargin = iconMargin;
                yIndent = iconMargin;
                
                float frameWidth = itemWidth * Mathf.Min( amounts.getCount(), limit );
                float defaultHeight = iconSize + iconMargin * 2;
                if ( name != null )
                {
                    Vector2 titleSize = style.CalcSize( getContent( name ) );
                    defaultHeight += titleSize.y;
                    // A title wider than the items widens the box to the title width plus a margin
                    // on each side.
                    frameWidth = Mathf.Max( frameWidth, titleSize.x + iconMargin * 2 );
                    
                    // Render box.
                    GUI.Box( new Rect( x, y, frameWidth, defaultHeight ), name, boxStyle );
                    // Items start below the title text, which is drawn in the box's own top area.
                    y += titleSize.y;
                }
                else
                {
                    // Render unnamed box.
                    GUI.Box( new Rect( x, y, frameWidth, defaultHeight), string.Empty, boxStyle );
                }
            }
            
            xIndent += xMargin;
            y += yIndent;
            int amountCount = amounts.getCount();
            for ( int i = 0; i < amountCount && i < limit; ++i )
            {
                ResourceAmount amount = amounts.get( i );
                Texture2D icon = amount.getResourceType().getIcon();
                // With upper bounds present, each amount reads as a range such as "10-25", taking
                // the second number from the matching resource type in maxAmounts.
                string text = maxAmounts != null ? amount.getAmount() + "-" + maxAmounts.getAmount( amount.getResourceType() ) : amount.getAmount().ToString();
                GUIContent content = getContent( text, icon, amount.getResourceType().getName() );
                
                GUI.DrawTexture( new Rect( xIndent, y, iconSize, iconSize ), ResourceList.getInstance().Ui.Icon );
                GUI.Label( new Rect( xIndent, y, style.CalcSize( content ).x, iconSize ), content, style );
                
                // The next item starts 2.5 icons plus one margin to the right, which matches the
                // width the frame was sized with.
                xIndent += itemWidth;
            }
        }
        
        /// <summary>
        /// The info panel renderer is created on first use with a reference to this object and
        /// reused afterwards; every argument is passed straight through.
        /// </summary>
        public void renderInfoPanel( GuiInfoPanel panel, GuiDefinitions.Callback helpCallback, GuiDefinitions.Callback closeCameraCallback, GuiDefinitions.Callback panelCallback, float baseline )
        {
            if ( mInfoPanelRenderer == null )
            {
                mInfoPanelRenderer = new GuiInfoPanelRenderer( this );
            }
            
            mInfoPanelRenderer.render( panel, helpCallback, closeCameraCallback, panelCallback, baseline );
        }

        /// <summary>
        /// Stacks messages upward from just above the baseline, each one an icon plus half a margin
        /// higher than the one before. A message's render offset slides it left by that fraction of
        /// half the screen height. It also pushes every later message down by the same fraction of
        /// an icon, so the stack closes up while a message slides out.
        /// </summary>
        public void renderMessageLog( MessageLog messageLog, float baseline )
        {
            int iconMargin = GuiStyles.getIconMargin();
            int iconSize = GuiStyles.getIconSize();
            float left = iconMargin;
            float top = baseline - iconMargin - iconSize;
            int count = messageLog.getMessageCount();
            float renderOffsetAccumulated = 0;
            for ( int messageIndex = 0; messageIndex < count; ++messageIndex )
            {
                Message message = messageLog.getMessage( messageIndex );
                float renderOffset = message.getRenderOffset();
                renderMessage( left - renderOffset * Screen.height * 0.5f, top + renderOffsetAccumulated, message );
                // The accumulated shift only affects messages drawn after this one. An offset of
                // 0.5 with icon size 64 moves later messages 32 down.
                renderOffsetAccumulated += renderOffset * iconSize;
                top -= iconSize + iconMargin * 0.5f;
            }
        }
        
        /// <summary>
        /// Draws one message as a button five icons wide, with its icon on the left, an optional
        /// target icon on the right and text in between. A flashing message gets the highlight
        /// colour and the active button background.
        /// </summary>
        private void renderMessage( float x, float y, Message message )
        {
            int iconMargin = GuiStyles.getIconMargin();
            int iconSize = GuiStyles.getIconSize();
            float aspect = 5.0f;
            float messageWidth = iconSize * aspect;
            
            float quarterIconMargin = iconMargin * 0.25f;
            
            GUIStyle style = new GUIStyle( getLabelStyle() );
            
            Rect rect = new Rect( x, y, iconSize * aspect, iconSize );
            GUIStyle buttonStyle = new GUIStyle( GuiStyles.getInstance().getExtraButtonStyle( FontSize.Large, aspect ) );
            style.fontStyle = FontStyle.Bold;
            
            float flashing = message.getFlashing();
            if ( flashing > 0 )
            {
                style.normal.textColor = GuiStyles.UiColorMain;
                buttonStyle.normal.background = GuiStyles.getInstance().getButtonActiveTexture( aspect );
            }
            
            if ( GUI.Button( rect, new GUIContent( string.Empty, null, StringList.get( "tooltip_message" ) ), buttonStyle ) )
            {
                // The mouse button index is passed through so the message can react differently to
                // left and right clicks. Using the event stops other controls from handling the
                // same click.
                message.onClick( Event.current.button );
                Event.current.Use();
            }
            
            Rect iconRect = rect;
            iconRect.width = iconRect.height;
            iconRect.x += quarterIconMargin;
            iconRect.y += quarterIconMargin;
            iconRect.height -= quarterIconMargin * 2;
            iconRect.width -= quarterIconMargin * 2;
            GUI.DrawTexture( iconRect, message.getIcon() );
            if ( message.getTargetIcon() != null )
            {
                // The target icon mirrors the main icon's inset from the right end of the message
                // button.
                iconRect.x = x + messageWidth - iconRect.width - quarterIconMargin;
                GUI.DrawTexture( iconRect, message.getTargetIcon() );
            }
            
            Rect textRect = rect;
            textRect.x += iconSize;
            // The text area skips one icon width at each end, leaving room for both icons.
            textRect.width -= iconSize * 2;
            textRect.y += quarterIconMargin;
            textRect.height -= quarterIconMargin * 2;
            
            style.alignment = TextAnchor.MiddleLeft;
            GUIContent description = getContent( message.getDescription() );
            int originalFontSize = style.fontSize;
            // Text that does not fit is shrunk to 90% of the original size, and then to 80% if
            // needed. Each step is computed from the original size, so sizes never compound. A
            // size of 20 becomes 18, then 16.
            if ( style.CalcHeight( description, textRect.width ) > textRect.height )
            {
                style.fontSize = originalFontSize * 90 / 100;
                if ( style.CalcHeight( description, textRect.width ) > textRect.height )
                {
                    style.fontSize = originalFontSize * 80 / 100;
                }
            }
            
            GUI.Label( textRect, description, style );
        }
        
        /// <summary>
        /// Draws a rich-text toast centred horizontally, capped at 45% of the screen width, over a
        /// tooltip-style box half a margin larger on every side.
        /// </summary>
        public void renderToast( GuiToast toast )
        {
            GUIStyle style = new GUIStyle( getLabelStyle( FontSize.Large ) );
            
            style.alignment = TextAnchor.MiddleCenter;
            style.richText = true;
            
            Rect rect = new Rect();
            rect.width = Mathf.Min( style.CalcSize(getContent(toast.getText()) ).x + GuiStyles.getIconMargin(), Screen.width * 0.45f );
            rect.height = style.CalcHeight( getContent( toast.getText() ), rect.width );
            rect.x = (Screen.width - rect.width) * 0.5f;
            // The toast sits at 90% of the free vertical space. On a 1080-high screen, a toast 60
            // tall gets y = 1020 × 0.9 = 918.
            rect.y = (Screen.height - rect.height) * 0.9f;
            
            float borderSize = GuiStyles.getIconMargin() * 0.5f;
            Rect boxRect = rect;
            boxRect.x -= borderSize;
            boxRect.y -= borderSize;
            boxRect.width += borderSize * 2;
            boxRect.height += borderSize * 2;
            GUI.Box( boxRect, string.Empty, getTooltipStyle() );
            GUI.Label( rect, toast.getText(), style );
        }
        
        /// <summary>
        /// Menu buttons are one icon tall and four icons wide. Huge buttons are 5% taller and five
        /// of those heights wide: with icon size 64, huge is 336×67.2 and anything else is 256×64.
        /// </summary>
        public static Vector2 getMenuButtonSize( FontSize fontSize )
        {
            Vector2 size;
            if ( fontSize == FontSize.Huge )
            {
                size.y = GuiStyles.getIconSize() * 1.05f;
                size.x = size.y * 5;
            }
            else
            {
                size.y = GuiStyles.getIconSize();
                size.x = size.y * 4;
            }
            
            return size;
        }
        
        /// <summary>
        /// Draws a nine-slice frame. The corners are squares two margins wide, the edges stretch
        /// along the sides and the middle fills the rest. On the texture, each corner takes 26% of
        /// each axis and the edges and centre take the middle 48%. Unity texture coordinates start
        /// at the bottom, so the top row samples v from 0.74 to 1.
        /// </summary>
        public void renderBigBox( Rect rect, bool inverted = false, bool dontCutTopRight = false )
        {
            int iconMargin = GuiStyles.getIconMargin();
            Texture2D texture = inverted ? ResourceList.getInstance().Ui.BigBoxInverted : ResourceList.getInstance().Ui.BigBox;

            float margin = iconMargin * 2;
            float height = rect.height - margin * 2;
            float innerWidth = rect.width - margin * 2;
            float right = rect.x + rect.width - margin;
            float bottom = rect.y + rect.height - margin;
            
            GUI.DrawTextureWithTexCoords( new Rect( rect.x, rect.y, margin, margin ), texture, new Rect( 0.00f, 0.74f, 0.26f, 0.26f ) );
            GUI.DrawTextureWithTexCoords( new Rect( rect.x + margin, rect.y, innerWidth, margin ), texture, new Rect( 0.26f, 0.74f, 0.48f, 0.26f ) );

            if ( dontCutTopRight )
            {
                // With dontCutTopRight set, only the top-right corner comes from the non-inverted
                // texture, so that corner follows the plain box's shape.
                GUI.DrawTextureWithTexCoords( new Rect( right, rect.y, margin, margin ), ResourceList.getInstance().Ui.BigBox, new Rect( 0.74f, 0.74f, 0.26f, 0.26f ) );
            }
            else
            {
                GUI.DrawTextureWithTexCoords( new Rect( right, rect.y, margin, margin ), texture, new Rect( 0.74f, 0.74f, 0.26f, 0.26f ) );
            }
            

            GUI.DrawTextureWithTexCoords( new Rect( rect.x, rect.y + margin, margin, height ), texture, new Rect( 0.00f, 0.26f, 0.26f, 0.48f ) );
            GUI.DrawTextureWithTexCoords( new Rect( rect.x + margin, rect.y + margin, innerWidth, height ), texture, new Rect( 0.26f, 0.26f, 0.48f, 0.48f ) );
            GUI.DrawTextureWithTexCoords( new Rect( right, rect.y + margin, margin, height ), texture, new Rect( 0.74f, 0.26f, 0.26f, 0.48f ) );

            GUI.DrawTextureWithTexCoords( new Rect( rect.x, bottom, margin, margin ), texture, new Rect( 0.00f, 0.00f, 0.26f, 0.26f ) );
            GUI.DrawTextureWithTexCoords( new Rect( rect.x + margin, bottom, innerWidth, margin ), texture, new Rect( 0.26f, 0.00f, 0.48f, 0.26f ) );
            GUI.DrawTextureWithTexCoords( new Rect( right, bottom, margin, margin ), texture, new Rect( 0.74f, 0.00f, 0.26f, 0.26f ) );
        }
        
        /// <summary>
        /// The back button is a VeryLarge menu-sized button, centred on pos.x with its top edge at
        /// pos.y.
        /// </summary>
        public bool renderBackButton( Vector2 pos )
        {
            Vector2 size = getMenuButtonSize( FontSize.VeryLarge );
            Rect backRect = new Rect( pos.x - size.x * 0.5f, pos.y, size.x, size.y );
            return renderTitleButton( backRect, StringList.get( "back" ), FontSize.VeryLarge );
        }

        /// <summary>
        /// The default position centres the back button horizontally at 80% of the screen height.
        /// </summary>
        public bool renderBackButton()
        {
            return renderBackButton( new Vector2( Screen.width * 0.5f, Screen.height * 0.8f ) );
        }
        
        public bool renderTitleButton( Rect rect, string text, FontSize fontSize, bool playSound = true )
        {
            // When playSound is false, NoSound is passed explicitly. Null would make
            // renderBigButton play its default click.
            if ( renderBigButton( rect, text, fontSize, playSound ? null : SoundDefinition.NoSound ) )
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Each renderButton overload plays a sound only on the frame the button is clicked, using
        /// the given sound or the menu click when none is given. This overload uses the caller's
        /// style.
        /// </summary>
        public bool renderButton( Rect rect, string text, GUIStyle style, SoundDefinition sound = null )
        {
            if ( GUI.Button( rect, text, style ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }
            
            return false;
        }

        public bool renderButton( Rect rect, GUIContent content, SoundDefinition sound = null )
        {
            // The button style is looked up by the rect's aspect ratio, so buttons of different
            // shapes get matching backgrounds.
            GUIStyle buttonStyle = GuiStyles.getInstance().getButtonStyle( FontSize.Large, FontStyle.Bold, rect.width / rect.height );
            if ( GUI.Button( rect, content, buttonStyle ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The texture overload is used by the ticker arrow, where the image is the whole button
        /// face.
        /// </summary>
        public bool renderButton( Rect rect, Texture2D image, SoundDefinition sound = null )
        {
            GUIStyle buttonStyle = GuiStyles.getInstance().getButtonStyle( FontSize.Large, FontStyle.Bold, rect.width / rect.height );
            if ( GUI.Button( rect, image, buttonStyle ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// String overload used by the confirm buttons. Apart from the content type, it behaves
        /// like the GUIContent overload above.
        /// </summary>
        public bool renderButton( Rect rect, string text, SoundDefinition sound = null )
        {
            GUIStyle buttonStyle = GuiStyles.getInstance().getButtonStyle( FontSize.Large, FontStyle.Bold, rect.width / rect.height );
            if ( GUI.Button( rect, text, buttonStyle ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Wide buttons with a ratio above 1.5 use the text button style; squarer ones use the
        /// plain big style. A 300×100 button (ratio 3) gets the text style, while a 100×80 one
        /// (ratio 1.25) gets the big style.
        /// </summary>
        public bool renderBigButton( Rect rect, string text, FontSize fontSize = FontSize.Huge, SoundDefinition sound = null )
        {
            float ratio = rect.width / rect.height;
            
            GUIStyle buttonStyle;
            if ( ratio > 1.5f )
            {
                buttonStyle = GuiStyles.getInstance().getBigTextButtonStyle( fontSize, ratio );
            }
            else
            {
                buttonStyle = GuiStyles.getInstance().getBigButtonStyle( fontSize, ratio );
            }
            
            if ( GUI.Button( rect, text, buttonStyle ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }

            return false;
        }
        
        public bool renderBigButton( Rect rect, GUIContent content, FontSize fontSize = FontSize.Huge, SoundDefinition sound = null )
        {
            // Unlike the string overload, this one always uses the big button style, whatever the
            // ratio.
            GUIStyle buttonStyle = GuiStyles.getInstance().getBigButtonStyle( fontSize, rect.width / rect.height );
            if ( GUI.Button( rect, content, buttonStyle ) )
            {
                AudioPlayer.getInstance().play( sound != null ? sound : SoundListMenu.getInstance().ButtonClick );
                
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Refills and returns one shared GUIContent, which avoids a new allocation per call. The
        /// result is only valid until the next getContent call, so a caller must use or measure it
        /// before asking again; renderDescriptionItem does exactly that.
        /// </summary>
        public GUIContent getContent(string text, Texture2D image = null, string tooltip = null)
        {
            mTempContent.text = text;
            mTempContent.image = image;
            mTempContent.tooltip = tooltip;
            return mTempContent;
        }
        
        /// <summary>
        /// Image-only form: text and tooltip are cleared so nothing from an earlier call carries
        /// over.
        /// </summary>
        public GUIContent getContent(Texture2D image)
        {
            mTempContent.text = null;
            mTempContent.image = image;
            mTempContent.tooltip = null;
            return mTempContent;
        }
        
        /// <summary>
        /// The title is a fifth of the screen wide, centred horizontally, with its top edge at 10%
        /// of the screen height (0.5 - 0.4).
        /// </summary>
        public void renderTitle( string text )
        {
            float width = Screen.width * 0.2f;
            float height = Screen.height * 0.1f;
            float x = Screen.width * 0.5f;
            float y = Screen.height * 0.5f;
            GUIStyle titleStyle = new GUIStyle( getLabelStyle( FontSize.Huge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title ) );
            GUI.Label( new Rect( x - width * 0.5f, y - Screen.height * 0.4f, width, height ), text, titleStyle );
        }
        
        /// <summary>
        /// The bars grow with fade, reaching 10% of the screen height each at fade 1. The bottom
        /// bar's rect reaches past the screen bottom, so it always covers the edge. Cinematic text
        /// is only drawn when fade equals exactly 1, meaning fully faded in, and either line may be
        /// missing.
        /// </summary>
        public void renderBlackBars( float fade, Cinematic cinematic = null )
        {
            GUI.color = Color.black;
            float barHeight = Screen.height * 0.1f * fade;
            GUI.DrawTexture( new Rect( 0, 0, Screen.width, barHeight), Texture2D.whiteTexture );
            GUI.DrawTexture( new Rect( 0, Screen.height - barHeight, Screen.width, Screen.height ), Texture2D.whiteTexture );
            GUI.color = Color.white;
            
            if ( fade == 1 )
            {
                string title = null;
                string description = null;
                if ( cinematic != null )
                {
                    title = cinematic.getText();
                    description = cinematic.getSubText();
                }
                
                if ( title != null )
                {
                    GUI.Label( new Rect( 0, 0, Screen.width, Screen.height * 0.1f ), title, getLabelStyle( FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title ) );
                }
                
                if ( description != null )
                {
                    GUI.Label( new Rect( 0, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f ), description, getLabelStyle( FontSize.Large, FontStyle.BoldAndItalic, TextAnchor.MiddleCenter ) );
                }
            }
        }

        /// <summary>
        /// Covers the whole screen in black at the given alpha, then puts back whatever GUI.color
        /// was in effect, unlike the black bars, which reset it to white.
        /// </summary>
        public void renderFade( float alpha )
        {
            Color oldColor = GUI.color;
            
            GUI.color = new Color( 0, 0, 0, alpha );
            GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height), Texture2D.whiteTexture );            
            GUI.color = oldColor;
        }
        
        /// <summary>
        /// Starting hold-repeat period: the first repeat fires 250 ms after the press.
        /// </summary>
        private const int DefaultInvocationPeriodMillis = 250;
        /// <summary>
        /// The period stops shrinking once it is no longer above this value, settling at 18 ms.
        /// </summary>
        private const int MinInvocationPeriodMillis = 20;
        /// <summary>
        /// Used to scale how many calls each firing makes as the period gets shorter.
        /// </summary>
        private const int MaxInvocationRate = 50;
        
        /// <summary>
        /// Null whenever no hold is active. It is created on a press over a callback label and
        /// cleared on any mouse release.
        /// </summary>
        private System.Diagnostics.Stopwatch mLastInvocationTime;
        private int mInvocationPeriodMillis = DefaultInvocationPeriodMillis;
        /// <summary>
        /// Identifies the label whose hold is active, so repeats go only to that label.
        /// </summary>
        private string mMultClikId;
        private GuiMenuRenderer mMenuRenderer;
        private GuiInfoPanelRenderer mInfoPanelRenderer;
        private GuiChartItemRenderer mChartItemRenderer = new GuiChartItemRenderer();
        /// <summary>
        /// Counts hover time toward the 0.5 s tooltip delay and decays at half speed when nothing
        /// is hovered.
        /// </summary>
        private float mTooltipTimer;
        /// <summary>
        /// The single instance refilled by both getContent overloads.
        /// </summary>
        private GUIContent mTempContent = new GUIContent();
    }
}
