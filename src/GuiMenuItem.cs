/*
 * Describes one clickable menu icon: its icon, tooltip, callback and callback parameter, flag
 * bits, and enabled and highlighted state. When the parameter is a ModuleType, the item becomes
 * available once either that type or the type it reports as required is built, and
 * areRequirementsMet checks this. The shortcut constructor appends the key to the tooltip and
 * registers onShortcut, which runs the callback only when the requirements are met and the item is
 * enabled.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiMenuItem
	{
		public const int FlagMenuSwitch	= 1<<0;
		public const int FlagInfo		= 1<<1;
		public const int FlagSilent		= 1<<2;

		private Texture2D	mIcon;
		private string		mTooltip;
		private GuiDefinitions.Callback mCallback;
		private int			mFlags;
		private bool		mHighlighted;
		private bool		mEnabled = true;
		private object		mParameter;
		private ModuleType	mRequiredModuleType;
		private ModuleType	mAlternativeRequiredModuleType;

		public GuiMenuItem( Texture2D icon, string tooltip, GuiDefinitions.Callback callback, int flags = 0 )
		{
			setIcon( icon );
			mTooltip = tooltip;
			mCallback = callback;
			mParameter = null;
			mFlags = flags;
		}

		public GuiMenuItem( Texture2D icon, string tooltip, GuiDefinitions.Callback callback, object parameter, int flags = 0 )
		{
			setIcon( icon );
			mTooltip = tooltip;
			mCallback = callback;
			mParameter = parameter;
			mFlags = flags;

			// For any other parameter both types stay null, so areRequirementsMet returns true.
			ModuleType moduleType = parameter as ModuleType;
			if( moduleType != null )
			{
				mAlternativeRequiredModuleType = moduleType;
				mRequiredModuleType = moduleType.getRequiredModuleType();
			}
		}

		public GuiMenuItem( Texture2D icon, string tooltip, KeyCode shortcut, GuiDefinitions.Callback callback, object parameter = null, int flags = 0 )
		{
			setIcon( icon );
			mTooltip = tooltip + " (" + Util.buildHighlighted( Util.keycodeToString( shortcut ) ) + ")";
			mCallback = callback;
			mParameter = parameter;

			// Binds the key to this item's onShortcut, so a key press goes through the same
			// requirement and enabled checks as the item itself.
			Singleton<ShortcutManager>.getInstance().addShortcut( shortcut, onShortcut );

			mFlags = flags;

			ModuleType moduleType = parameter as ModuleType;
			if( moduleType != null )
			{
				mAlternativeRequiredModuleType = moduleType;
				mRequiredModuleType = moduleType.getRequiredModuleType();
			}
		}

		public void onShortcut( object parameter )
		{
			if( areRequirementsMet() && isEnabled() )
			{
				invokeCallback();
			}
		}

		public void setEnabled( bool enabled )
		{
			mEnabled = enabled;
		}

		public bool areRequirementsMet()
		{
			// The alternative type is checked first, and if it is built the required type is never
			// consulted. A null required type means there is no requirement, even if an
			// alternative is set.
			if( mRequiredModuleType != null )
			{
				if( mAlternativeRequiredModuleType != null && Module.isModuleTypeBuilt( mAlternativeRequiredModuleType ) )
				{
					return true;
				}

				return Module.isModuleTypeBuilt( mRequiredModuleType );
			}

			return true;
		}

		public void setRequiredModuleType( ModuleType requiredModuleType, ModuleType alternativeRequiredModuleType = null )
		{
			mRequiredModuleType = requiredModuleType;
			mAlternativeRequiredModuleType = alternativeRequiredModuleType;
		}

		public bool isEnabled()
		{
			return mEnabled;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public string getTooltip()
		{
			return mTooltip;
		}

		public void setTooltip( string tooltip )
		{
			mTooltip = tooltip;
		}

		public void invokeCallback()
		{
			// Passes the parameter stored at construction, not the one given to onShortcut.
			// mCallback must be non-null here.
			mCallback( mParameter );
		}

		// If the icon's width is lower than icon size, rescales it.
		public void setIcon( Texture2D icon )
		{
			mIcon = icon;

			int	iconSize = GuiStyles.getIconSize();
			// Only narrower icons are replaced, by a square copy at iconSize; wider icons keep
			// their own size.
			if( mIcon.width < iconSize )
			{
				mIcon = Util.createRescaled( mIcon, iconSize, iconSize );
			}
		}

		public bool hasFlag( int flag )
		{
			return ( mFlags & flag ) != 0;
		}

		public void setHighlighted( bool highlighted )
		{
			// Highlighting forces the item enabled, while un-highlighting leaves mEnabled
			// unchanged.
			if( highlighted )
			{
				mEnabled = true;
			}

			mHighlighted = highlighted;
		}

		public bool isHighlighted()
		{
			return mHighlighted;
		}

		public ModuleType getRequiredModuleType()
		{
			return mRequiredModuleType;
		}

		public ModuleType getModuleType()
		{
			return mParameter as ModuleType;
		}

		public ComponentType getComponentType()
		{
			return mParameter as ComponentType;
		}

		public object getParameter()
		{
			return mParameter;
		}
	}
}
