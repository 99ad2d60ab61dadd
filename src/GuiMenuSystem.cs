/*
 * Holds every bottom-bar menu and tracks which one is shown. init builds the static menus, which
 * are main, base management, build, speed and the interior and exterior build lists. It also
 * creates the empty action and edit menus, whose items setActionMenu and setEditMenu rebuild from
 * the current selection. Button callbacks either switch mCurrentMenu or forward to GameStateGame,
 * and a null current menu means no menu is shown. In tutorial mode, a set of highlighted objects
 * decides which items are enabled; items match it by identity or by their parameter. init must run
 * before the other members that touch its menus and items.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
	public class GuiMenuSystem
	{
		public GuiMenuSystem()
		{}

		public void init( GameStateGame gameStateGame )
		{
			// Clearing first lets init be called again without registering duplicate menus. Only
			// menus in mMenus take part in tutorial highlighting.
			mMenus.Clear();
			mGameStateGame = gameStateGame;
			ResourceList resourceList = ResourceList.getInstance();

			// Main menu
			mMenuMain = addMenu( string.Empty,int.MaxValue );
			mItemBuild = new GuiMenuItem(resourceList.Icons.Build,StringList.get("build"),new GuiDefinitions.Callback(this.onButtonBuild),GuiMenuItem.FlagMenuSwitch);
			mMenuMain.addItem( mItemBuild );
			mMenuMain.addItem( new GuiMenuItem(resourceList.Icons.BaseManagement,StringList.get("menu_base_management"),new GuiDefinitions.Callback(this.onButtonBaseManagement),GuiMenuItem.FlagMenuSwitch) );
			mItemSpeed = new GuiMenuItem(resourceList.Icons.Speed,StringList.get("menu_speed"),new GuiDefinitions.Callback(this.onButtonSpeed),GuiMenuItem.FlagMenuSwitch);
			mMenuMain.addItem( mItemSpeed );
			mItemRenderTops = new GuiMenuItem(resourceList.Icons.RenderTopsOn,StringList.get("tooltip_render_tops"),KeyCode.Tab,new GuiDefinitions.Callback(this.onButtonRenderTops));
			mMenuMain.addItem( mItemRenderTops );
			mItemQuicksave = new GuiMenuItem(resourceList.Icons.Quicksave,StringList.get("quicksave"),KeyCode.F9,new GuiDefinitions.Callback(mGameStateGame.onQuickSave));
			// Quicksave starts disabled in the tutorial. setSetSaveGameAllowed can change this
			// later.
			mItemQuicksave.setEnabled( !mGameStateGame.inTutorial() );
			mMenuMain.addItem( mItemQuicksave );
			mItemGameMenu = new GuiMenuItem(resourceList.Icons.Menu,StringList.get("game_menu"),KeyCode.F10,new GuiDefinitions.Callback(mGameStateGame.onGameMenu));
			mMenuMain.addItem( mItemGameMenu );
			mItemHelp = new GuiMenuItem(resourceList.Icons.Help,StringList.get("help"),KeyCode.F1,new GuiDefinitions.Callback(mGameStateGame.onHelp),null,GuiMenuItem.FlagInfo);
			mMenuMain.addItem( mItemHelp );

			// Base management menu
			mMenuBaseManagement = addMenu( StringList.get("menu_base_management") );
			mMenuBaseManagement.addItem( new GuiMenuItem(resourceList.Icons.Stats,StringList.get("stats"),KeyCode.F2,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiStatsWindow>),null,GuiMenuItem.FlagInfo) );
			mMenuBaseManagement.addItem( new GuiMenuItem(resourceList.Icons.Charts,StringList.get("charts"),KeyCode.F3,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiChartsWindow>),null,GuiMenuItem.FlagInfo) );
			mMenuBaseManagement.addItem( new GuiMenuItem(resourceList.Icons.Grids,StringList.get("grid"),KeyCode.F4,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiGridWindow>),null,GuiMenuItem.FlagInfo) );
			GuiMenuItem landingPermissionsItem = new GuiMenuItem(resourceList.Icons.LandingPermissions,StringList.get("landing_permissions"),KeyCode.F5,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiLandingPermissions>),null,GuiMenuItem.FlagInfo);
			// Two module types are passed here, while the security and manufacture-limit items
			// each pass one.
			landingPermissionsItem.setRequiredModuleType( TypeList<ModuleType,ModuleTypeList>.find<ModuleTypeLandingPad>(),
				TypeList<ModuleType,ModuleTypeList>.find<ModuleTypeStarport>() );
			mMenuBaseManagement.addItem( landingPermissionsItem );
			GuiMenuItem securityItem = new GuiMenuItem(resourceList.Icons.Security,StringList.get("security_controls"),KeyCode.F6,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiSecurityWindow>),null,GuiMenuItem.FlagInfo);
			securityItem.setRequiredModuleType( TypeList<ModuleType,ModuleTypeList>.find<ModuleTypeControlCenter>() );
			mMenuBaseManagement.addItem( securityItem );
			GuiMenuItem manufactureLimitsItem = new GuiMenuItem(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>().getIcon(),StringList.get("manufacture_limits"),KeyCode.F7,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiManufactureLimitsWindow>),null,GuiMenuItem.FlagInfo);
			manufactureLimitsItem.setRequiredModuleType( TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>() );
			mMenuBaseManagement.addItem( manufactureLimitsItem );
			mMenuBaseManagement.addItem( new GuiMenuItem(resourceList.Icons.Tech,StringList.get("techs"),KeyCode.F8,new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiTechsWindow>),null,GuiMenuItem.FlagInfo) );
			mMenuBaseManagement.addItem( new GuiMenuItem(resourceList.Icons.Milestone,StringList.get("milestones"),new GuiDefinitions.Callback(mGameStateGame.toggleWindow<GuiMilestonesWindow>),null,GuiMenuItem.FlagInfo) );
			mMenuBaseManagement.addBackItem( new GuiDefinitions.Callback(this.onButtonMainMenu) );

			// Build menu 
			mMenuBuild = addMenu( StringList.get("build") );
			mItemBuildInterior = new GuiMenuItem(resourceList.Icons.BuildInterior,StringList.get("build_interior"),KeyCode.N,new GuiDefinitions.Callback(onButtonBuildInterior),1);
			mItemBuildExterior = new GuiMenuItem(resourceList.Icons.BuildExterior,StringList.get("build_exterior"),KeyCode.X,new GuiDefinitions.Callback(onButtonBuildExterior),1);
			mMenuBuild.addItem( mItemBuildInterior );
			mMenuBuild.addItem( mItemBuildExterior );
			mMenuBuild.addBackItem( new GuiDefinitions.Callback(this.onButtonMainMenu) );

			// Speed menu
			mMenuSpeed = addMenu( StringList.get("menu_speed") );
			mItemSpeedFaster = new GuiMenuItem(resourceList.Icons.Faster,StringList.get("menu_faster"),KeyCode.Plus,new GuiDefinitions.Callback(mGameStateGame.onButtonFaster));
			mItemSpeedSlower = new GuiMenuItem(resourceList.Icons.Slower,StringList.get("menu_slower"),KeyCode.Minus,new GuiDefinitions.Callback(mGameStateGame.onButtonSlower));
			// Add additional shortcuts which are shown in the tooltips.
			Singleton<ShortcutManager>.getInstance().addShortcut(KeyCode.Equals,new GuiDefinitions.Callback(this.mGameStateGame.onButtonFaster));
			Singleton<ShortcutManager>.getInstance().addShortcut(KeyCode.KeypadPlus,new GuiDefinitions.Callback(this.mGameStateGame.onButtonFaster));
			Singleton<ShortcutManager>.getInstance().addShortcut(KeyCode.KeypadMinus,new GuiDefinitions.Callback(this.mGameStateGame.onButtonSlower));
			mMenuSpeed.addItem( mItemSpeedSlower );
			mMenuSpeed.addItem( mItemSpeedFaster );
			mMenuSpeed.addBackItem( new GuiDefinitions.Callback(this.onButtonMainMenu) );

			// Build sub menus
			mMenuBuildInterior = addMenu( StringList.get("build_interior") );
			foreach( ModuleType type in TypeList<ModuleType,ModuleTypeList>.get() )
			{
				if(!type.isExterior())
				{
					// Each build item carries its module type as its parameter. That lets
					// onButtonBuildModule know what to place, and lets highlightModuleType match
					// the item through that type.
					GuiMenuItem item = new GuiMenuItem(type.getIcon(),"(Build)"+type.GetType().Name,new GuiDefinitions.Callback(mGameStateGame.onButtonBuildModule),type);
					mMenuBuildInterior.addItem( item );
				}
			}
			mMenuBuildInterior.addBackItem( new GuiDefinitions.Callback(this.onButtonBuild) );

			mMenuBuildExterior = addMenu( StringList.get("build_exterior") );
			foreach( ModuleType type in TypeList<ModuleType,ModuleTypeList>.get() )
			{
				if( type.isExterior() )
				{
					GuiMenuItem item = new GuiMenuItem(type.getIcon(),"(Build)"+type.GetType().Name,new GuiDefinitions.Callback(mGameStateGame.onButtonBuildModule),type);
					// On a planet with zero atmosphere density, wind-dependent modules stay listed
					// but disabled, with an explanatory tooltip.
					if( type.hasFlag(ModuleType.FlagNeedsWind) &&
						PlanetManager.getCurrentPlanet().getAtmosphereDensity() == 0 )
					{
						item.setEnabled(false);
						item.setTooltip( StringList.get("tooltip_no_atmosphere") );
					}
					mMenuBuildExterior.addItem( item );
				}
			}
			mMenuBuildExterior.addBackItem( new GuiDefinitions.Callback(this.onButtonBuild) );

			// Action menu (icons come later)
			mMenuAction = addMenu( StringList.get("action") );
			// Edit menu (icons come later)
			mMenuEdit = addMenu( StringList.get("edit") );
			
			// Set the menu state
			mCurrentMenu = mMenuMain;
			// Both calls need the items created above. updateTutorialHighlight does nothing unless
			// tutorial mode was already set.
			updateTutorialHighlight();
			updateBuidItem();
		}
		
		/// Adds a new sub menu.
		private GuiMenu addMenu( string name, int columns=5, int flags=0 )
		{
			GuiMenu menu = new GuiMenu(name,columns,flags);
			mMenus.Add(menu);
			return menu;
		}
		
		private void onButtonBuild( object parameter )
		{
			mCurrentMenu = mMenuBuild;
		}

		/// <summary>
		/// True for the main menu and every menu reachable from it. False for the action and edit
		/// menus and when no menu is shown.
		/// </summary>
		private bool isMainMenuTree()
		{
			return mCurrentMenu == mMenuBuild || 
				mCurrentMenu == mMenuMain ||
				mCurrentMenu == mMenuBuildExterior ||
				mCurrentMenu == mMenuBuildInterior ||
				mCurrentMenu == mMenuBaseManagement ||
				mCurrentMenu == mMenuSpeed;
		}

		/// <summary>
		/// The guard keeps this item's N shortcut from leaving the action or edit menu, or from
		/// opening a menu when none is shown.
		/// </summary>
		private void onButtonBuildInterior( object parameter )
		{
			if( isMainMenuTree() )
			{
				mCurrentMenu = mMenuBuildInterior;
			}
		}

		private void onButtonBuildExterior( object parameter )
		{
			if( isMainMenuTree() )
			{
				mCurrentMenu = mMenuBuildExterior;
			}
		}
		
		private void onButtonMainMenu( object parameter )
		{
			mCurrentMenu = mMenuMain;
		}

		/// <summary>
		/// Rebuilds the action menu from scratch for the current selection. Items are added in a
		/// fixed order: recycle, edit, enable or disable, lock or unlock, and priority. Each is
		/// included only if the selection supports it. If none apply, no menu is shown at all. The
		/// closing tutorial update can re-enable or disable any of these items, overriding the
		/// states set here.
		/// </summary>
		public void setActionMenu()
		{
			mMenuAction.clear();
			bool canRecycle;
			if(Selection.isDeleteable(out canRecycle))
			{
				// The selected object is the item's parameter, which is how
				// highlightRecycleColonyShip can target this item by passing the ship.
				mItemRecycle = new GuiMenuItem(ResourceList.StaticIcons.Recycle,StringList.get("tooltip_recycle"),KeyCode.Delete,new GuiDefinitions.Callback(mGameStateGame.onButtonRecycle),Selection.getSelected());
				mItemRecycle.setEnabled( canRecycle );
				if( !canRecycle )
				{
					if( Selection.getSelected() is Construction )
					{
						mItemRecycle.setTooltip( StringList.get("tooltip_cant_recycle") );
					}
					else
					{
						// Selections that are not constructions get no tooltip when recycling is
						// blocked.
						mItemRecycle.setTooltip( null );
					}
				}
				mMenuAction.addItem(mItemRecycle);
			}
			bool actionMenuEnabled = Selection.isActionMenuEnabled();
			if(Selection.isEditable())
			{
				// The selection stored as this item's parameter is what highlightComponentType
				// later reads back to find the module being edited.
				mItemEdit = new GuiMenuItem(ResourceList.StaticIcons.Edit,StringList.get("tooltip_edit"),new GuiDefinitions.Callback(mGameStateGame.onButtonEdit),Selection.getSelected());
				mItemEdit.setEnabled( actionMenuEnabled );
				if( !actionMenuEnabled )
				{
					mItemEdit.setTooltip( StringList.get("tooltip_cant_edit") );
				}
				mMenuAction.addItem(mItemEdit);
			}
			bool enabled;
			if(Selection.canBeDisabled(out enabled))
			{
				// The out value chooses which of the two toggle items appears. True shows Enable,
				// false shows Disable.
				if( enabled )
				{
					mItemEnable = new GuiMenuItem(ResourceList.StaticIcons.Enable,StringList.get("tooltip_enable"),new GuiDefinitions.Callback(onButtonEnable),null,GuiMenuItem.FlagSilent);
				}
				else
				{
					mItemEnable = new GuiMenuItem(ResourceList.StaticIcons.Disable,StringList.get("tooltip_disable"),new GuiDefinitions.Callback(onButtonDisable),null,GuiMenuItem.FlagSilent);
				}
				mItemEnable.setEnabled( actionMenuEnabled );
				if( !actionMenuEnabled )
				{
					mItemEnable.setTooltip( StringList.get("tooltip_cant_edit") );
				}
				mMenuAction.addItem(mItemEnable);
			}
			bool locked;
			if(Selection.canBeLocked(out locked))
			{
				GuiMenuItem item;
				// As with enable, the out value picks between the Lock and Unlock items.
				if( locked )
				{
					item = new GuiMenuItem(ResourceList.StaticIcons.Lock,StringList.get("tooltip_lock"),new GuiDefinitions.Callback(onButtonLock),null,GuiMenuItem.FlagSilent);
				}
				else
				{
					item = new GuiMenuItem(ResourceList.StaticIcons.Unlock,StringList.get("tooltip_unlock"),new GuiDefinitions.Callback(onButtonUnlock),null,GuiMenuItem.FlagSilent);
				}
				item.setEnabled( actionMenuEnabled );
				if( !actionMenuEnabled )
				{
					item.setTooltip( StringList.get("tooltip_cant_edit") );
				}				
				mMenuAction.addItem(item);
			}
			bool priorityUp;
			if(Selection.hasPriorityControls(out priorityUp))
			{
				GuiMenuItem item;
				if( priorityUp )
				{
					item = new GuiMenuItem(ResourceList.StaticIcons.PriorityUp,StringList.get("tooltip_priority_up"),new GuiDefinitions.Callback(onButtonPriorityUp),0);
				}
				else
				{
					item = new GuiMenuItem(ResourceList.StaticIcons.PriorityDown,StringList.get("tooltip_priority_down"),new GuiDefinitions.Callback(onButtonPriorityDown),0);
				}
				mMenuAction.addItem(item);
			}
			if(mMenuAction.getItems().Count>0)
			{
				mCurrentMenu = mMenuAction;
			}
			else
			{
				mCurrentMenu = null;
			}
			updateTutorialHighlight();
		}

		/// <summary>
		/// After changing the selection, the handler rebuilds the action menu so the toggle shows
		/// its new state. The lock, unlock and priority handlers below follow the same pattern.
		/// </summary>
		private void onButtonDisable( object parameter )
		{
			Buildable selectedBuildable = Selection.getSelectedBuildable();
			if(selectedBuildable!=null)
			{
				selectedBuildable.setEnabled(false);
				selectedBuildable.playSound( SoundList.getInstance().ConstructionDisable );
			}
			setActionMenu();
		}

		private void onButtonEnable( object parameter )
		{
			Buildable selectedBuildable = Selection.getSelectedBuildable();
			if(selectedBuildable!=null)
			{
				selectedBuildable.setEnabled(true);
				selectedBuildable.playSound( SoundList.getInstance().ConstructionEnable );
			}
			setActionMenu();
		}

		private void onButtonLock( object parameter )
		{
			Construction selectedConstruction = Selection.getSelectedConstruction();
			if(selectedConstruction!=null)
			{
				selectedConstruction.setLocked(true);
				selectedConstruction.playSound( SoundList.getInstance().ConstructionLock );
			}
			setActionMenu();
		}

		private void onButtonPriorityUp( object parameter )
		{
			Construction selectedConstruction = Selection.getSelectedConstruction();
			if(selectedConstruction!=null)
			{
				selectedConstruction.setHighPriority(true);
			}
			setActionMenu();
		}

		private void onButtonPriorityDown( object parameter )
		{
			Construction selectedConstruction = Selection.getSelectedConstruction();
			if(selectedConstruction!=null)
			{
				selectedConstruction.setHighPriority(false);
			}
			setActionMenu();
		}
		
		/// <summary>
		/// Lists the buildable component types for the edited module's type and size. Components
		/// needing an unacquired tech are shown disabled, with the tech named in the tooltip. The
		/// module is selected only when nothing else is. Items come from activeModule itself, not
		/// from the selection, and a null module leaves only the back item.
		/// </summary>
		public void setEditMenu( Module activeModule )
		{
			mMenuEdit.clear();
			Selectable selectedSelectable = activeModule;
			if(Selection.getSelected()==null)
			{
				Selection.select(activeModule);
			}
			if(selectedSelectable is Module)
			{
				Module selectedModule = (Module)selectedSelectable;
				ModuleType moduleType = selectedModule.getModuleType();
				if(moduleType!=null)
				{
					ComponentType[] componentTypes = moduleType.getComponentTypes( activeModule.getSizeIndex() );
					if(componentTypes!=null)
					{
						foreach(ComponentType componentType in componentTypes)
						{
							GuiMenuItem item = new GuiMenuItem(componentType.getIcon(),"(Build)"+componentType.GetType().Name,
								new GuiDefinitions.Callback(mGameStateGame.onButtonPlaceComponent),componentType);
							// Check if we have the required Tech
							Tech componentTech = componentType.getRequiredTech();
							if(componentTech != null && !Singleton<TechManager>.getInstance().isAcquired(componentTech))
							{
								item.setEnabled(false);
								item.setTooltip( StringList.get("tooltip_requires_tech",componentTech.getName()) );
							}
							mMenuEdit.addItem(item);
						}
					}
				}
			}
			mMenuEdit.addBackItem( new GuiDefinitions.Callback(mGameStateGame.onButtonCancelEdit) );
			mCurrentMenu = mMenuEdit;
			updateTutorialHighlight();
		}

		private void onButtonBaseManagement( object parameter )
		{
			mCurrentMenu = mMenuBaseManagement;
		}

		private void onButtonSpeed( object parameter )
		{
			mCurrentMenu = mMenuSpeed;
		}

		/// <summary>
		/// The game state toggles the setting first, then the icon is read back from
		/// shouldRenderTops so it follows the actual state.
		/// </summary>
		private void onButtonRenderTops( object parameter )
		{
			mGameStateGame.onButtonRenderTops( parameter );
			Texture2D renderTopsIcon = mGameStateGame.shouldRenderTops()?ResourceList.StaticIcons.RenderTopsOn:
																		ResourceList.StaticIcons.RenderTopsOff;
			mItemRenderTops.setIcon( renderTopsIcon );
		}

		private void onButtonUnlock( object parameter )
		{
			Construction selectedConstruction = Selection.getSelectedConstruction();
			if(selectedConstruction!=null)
			{
				selectedConstruction.setLocked(false);
				selectedConstruction.playSound( SoundList.getInstance().ConstructionUnlock );
			}
			setActionMenu();
		}

		public void setMainMenu()
		{
			mCurrentMenu = mMenuMain;
			// Returning to the main menu re-checks the module limit, since modules may have been
			// added or removed.
			updateBuidItem();
		}

		/// <summary>
		/// Build stays enabled while the module count is below GameplayConstants.ModuleLimit. A
		/// count equal to the limit disables it and swaps in the limit-reached tooltip.
		/// </summary>
		private void updateBuidItem()
		{
			int moduleCount = Module.getModuleCount();
			int maxModules = GameplayConstants.ModuleLimit;
			if(moduleCount<maxModules)
			{
				mItemBuild.setEnabled(true);
				mItemBuild.setTooltip( StringList.get("build") );
			}
			else
			{
				mItemBuild.setEnabled(false);
				mItemBuild.setTooltip( StringList.get("module_limit_reached") );
			}
		}

		public void setBuildMenu()
		{
			mCurrentMenu = mMenuBuild;
		}
		public void setMenuNone()
		{
			mCurrentMenu = null;
		}

		public GuiMenu getCurrentMenu()
		{
			return mCurrentMenu;
		}

		public void setSetSaveGameAllowed( bool saveGameAllowed )
		{
			mItemQuicksave.setEnabled( saveGameAllowed );
		}

		public void setTutorialMode( bool tutorialMode )
		{
			mTutorialMode = tutorialMode;
		}

		/// <summary>
		/// Outside tutorial mode this does nothing and leaves the set untouched. Highlights
		/// otherwise accumulate across the highlight calls until cleared here.
		/// </summary>
		public void clearTutorialHighlight()
		{
			if(mTutorialMode)
			{
				mHighlightedObjects.Clear();
				updateTutorialHighlight();
			}
		}

		public void highlightFaster()
		{
			// Both items are added so the whole path stays lit: the main menu's speed button, then
			// the faster button inside the speed menu.
			mHighlightedObjects.Add( mItemSpeed );
			mHighlightedObjects.Add( mItemSpeedFaster );
			updateTutorialHighlight();
		}

		public void highlightRenderTops()
		{
			mHighlightedObjects.Add( mItemRenderTops );
			updateTutorialHighlight();
		}

		public void highlightRecycleColonyShip( Ship ship )
		{
			if(ship!=null)
			{
				// Matches the recycle item, whose parameter is the selected object.
				mHighlightedObjects.Add( ship );
			}
			updateTutorialHighlight();
		}

		public void highlightModuleType( ModuleType moduleType )
		{
			if(moduleType!=null)
			{
				// Lights the path main → build → interior or exterior. The module type itself
				// matches the build item whose parameter is that type.
				mHighlightedObjects.Add( mItemBuild );
				mHighlightedObjects.Add( moduleType );
				if(moduleType.isExterior())
				{
					mHighlightedObjects.Add( mItemBuildExterior );
				}
				else
				{
					mHighlightedObjects.Add( mItemBuildInterior );
				}
			}
			updateTutorialHighlight();
		}

		public void highlightComponentType( ComponentType componentType )
		{
			if(componentType!=null)
			{
				// Add the edit item if the specified component is part of the module being edited.
				Module module = mItemEdit.getParameter() as Module;
				if(module!=null)
				{
					// Array.IndexOf returns -1 when the component type is not available for this
					// module's type and size.
					if(System.Array.IndexOf(module.getModuleType().getComponentTypes(module.getSizeIndex()),componentType)!=-1)
					{
						mHighlightedObjects.Add( mItemEdit );
					}
				}
				// Matches the edit-menu item whose parameter is this component type.
				mHighlightedObjects.Add( componentType );
			}
			updateTutorialHighlight();
		}

		/// <summary>
		/// For each item in every registered menu, an item in the set, or whose parameter is in the
		/// set, is enabled and highlighted. A menu's back item is enabled but keeps its highlight
		/// state, and every other item is disabled and unhighlighted. Quicksave and the
		/// base-management button are not re-enabled afterwards, so they stay off unless
		/// highlighted.
		/// </summary>
		private void updateTutorialHighlight()
		{
			if( mTutorialMode )
			{
				for(int i=0; i<mMenus.Count; ++i)
				{
					GuiMenu menu = mMenus[i];
					for(int j=0; j<menu.getItemCount(); ++j)
					{
						GuiMenuItem item = menu.getItem(j);
						if(mHighlightedObjects.Contains(item)||mHighlightedObjects.Contains(item.getParameter()))
						{
							item.setEnabled(true);
							item.setHighlighted(true);
						}
						else if(item==menu.getBackItem())
						{
							item.setEnabled(true);
						}
						else
						{
							item.setEnabled(false);
							item.setHighlighted(false);
						}
					}
				}
				// Always enable the main menu buttons
				mItemGameMenu.setEnabled(true);
				mItemHelp.setEnabled(true);
				mItemRenderTops.setEnabled(true);
				mItemSpeedFaster.setEnabled(true);
				mItemSpeedSlower.setEnabled(true);
				mItemSpeed.setEnabled(true);
			}
		}

		private GameStateGame mGameStateGame;
		/// <summary>
		/// Null means no menu is shown. setActionMenu sets this when the selection offers no
		/// actions, and setMenuNone sets it directly.
		/// </summary>
		private GuiMenu mCurrentMenu;
		List<GuiMenu> mMenus = new List<GuiMenu>();

		// Menus
		private GuiMenu mMenuMain;
		private GuiMenu mMenuBaseManagement;
		private GuiMenu mMenuBuild;
		private GuiMenu mMenuBuildInterior;
		private GuiMenu mMenuBuildExterior;
		private GuiMenu mMenuAction;
		private GuiMenu mMenuEdit;
		private GuiMenu mMenuSpeed;

		// Menu items
		private GuiMenuItem mItemRecycle;
		private GuiMenuItem mItemLock;
		private GuiMenuItem mItemEnable;
		private GuiMenuItem mItemPriority;
		private GuiMenuItem mItemEdit;
		private GuiMenuItem mItemGameMenu;
		private GuiMenuItem mItemSpeed;
		private GuiMenuItem mItemHelp;
		private GuiMenuItem mItemSpeedFaster;
		private GuiMenuItem mItemSpeedSlower;
		private GuiMenuItem mItemQuicksave;
		private GuiMenuItem mItemBuild;
		private GuiMenuItem mItemBuildExterior;
		private GuiMenuItem mItemBuildInterior;
		private GuiMenuItem mItemRenderTops;

		// Tutorial
		private bool mTutorialMode;
		/// <summary>
		/// Holds mixed objects: menu items, module and component types, and ships. Each is compared
		/// against items and their parameters.
		/// </summary>
		HashSet<object> mHighlightedObjects = new HashSet<object>();
	}
}
