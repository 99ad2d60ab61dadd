/*
 * Keeps the single current selection as static state, plus an optional link target when two
 * modules that can be linked are picked one after the other. select, deSelect, clear and
 * refreshOutlines change that state and then rebuild the highlight objects, always destroying the
 * previous ones first, so mSelectionObjects holds only what is currently shown. Skinned meshes are
 * highlighted by swapping each renderer's material for an outline copy; other meshes get cloned
 * outline and stencil children. When a link target exists, a line is drawn between the two
 * constructions' floor positions. The query methods forward to the selected object and report
 * false when nothing is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Planetbase
{
	// Class that maintains the current selection and some related state information etc.
	public class Selection
	{
		// select()
		// ========

		public static void select( Selectable selectable )
		{
			// When the previous selection and the new one are both modules that Connection.canLink
			// accepts, the previous selection becomes the link target and stays highlighted.
			if( mSelected != null )
			{
				// Check if the selected object can form a link with the selection.
				Module module1 = mSelected as Module;
				Module module2 = selectable as Module;

				if( module1 != null &&
					module2 != null &&
					Connection.canLink( module1, module2 ) )
				{
					mLinkTarget = mSelected;
				}
			}

			// Unless a link was just formed, the previous selection and any earlier link target
			// are unhighlighted and the link is dropped. Example: pick module A, then linkable
			// module B, and A becomes the link target while B is selected; then pick a character
			// C, and both B and A are unhighlighted and the link is cleared.
			if( mSelected != mLinkTarget )
			{
				mSelected.setSelected( false );

				if( mLinkTarget != null )
				{
					mLinkTarget.setSelected( false );
					mLinkTarget = null;
				}
			}

			mSelected = selectable;

			// The link target's outline call passes the new selection as its second argument,
			// which is what also draws the connection line.
			clearSelectionOutlines();
			addSelectionOutlines( mSelected, null );
			if( mLinkTarget != null )
			{
				addSelectionOutlines( mLinkTarget, mSelected );
			}
		}


		// deSelect()
		// ==========

		public static void deSelect( Selectable selectable )
		{
			// Acts only when the given object is the current selection; of the two, only the link
			// target is told to unhighlight here.
			if( mSelected == selectable )
			{
				if( mLinkTarget != null )
				{
					mLinkTarget.setSelected( false );
				}

				mSelected = null;
				mLinkTarget = null;

				clearSelectionOutlines();
			}
		}


		// clear()
		// =====

		public static void clear()
		{
			if( mSelected != null )
			{
				mSelected.setSelected( false );
			}

			mSelected = null;
			mLinkTarget = null;

			clearSelectionOutlines();
		}


		// deleteSelected()
		// ================

		public static void deleteSelected()
		{
			if( mSelected != null )
			{
				// recycle runs before destroy; clear afterwards drops both references and the
				// outline objects.
				mSelected.recycle();
				mSelected.destroy();
			}

			clear();
		}


		// isLinkable()
		// ============

		public static bool isLinkable()
		{
			return mLinkTarget != null;
		}


		// Selection
		// =========

		public static Selectable getSelected()
		{
			return mSelected;
		}

		public static Selectable getLinkTarget()
		{
			return mLinkTarget;
		}


		public static Construction getSelectedConstruction()
		{
			return mSelected as Construction;
		}

		public static Buildable getSelectedBuildable()
		{
			return mSelected as Buildable;
		}


		// Actions
		// =======

		// isDeleteable()
		// ==============

		public static bool isDeleteable( out bool buttonEnabled )
		{
			// Assigned before the short-circuit because, with nothing selected, the selectable's
			// own isDeleteable never runs to set it.
			buttonEnabled = false;

			return mSelected != null &&
			mSelected.isDeleteable( out buttonEnabled );
		}


		// isActionMenuEnabled()
		// =====================

		public static bool isActionMenuEnabled()
		{
			return mSelected != null &&
					mSelected.isActionMenuEnabled();
		}


		// isEditable()
		// ============

		public static bool isEditable()
		{
			return mSelected != null &&
					mSelected.isEditable();
		}


		// canBeDisabled()
		// ===============

		public static bool canBeDisabled( out bool buttonEnable )
		{
			Buildable buildable = getSelectedBuildable();
			buttonEnable = false;

			if( buildable != null &&
				buildable.canBeDisabled() )
			{
				// The button offers to enable when the building is currently disabled, and to
				// disable otherwise.
				buttonEnable = !buildable.isEnabled();

				return true;
			}

			return false;
		}


		// canBeLocked()
		// =============

		public static bool canBeLocked( out bool buttonLock )
		{
			buttonLock = false;

			return false;
		}


		// hasPriorityControls()
		// =====================

		public static bool hasPriorityControls( out bool buttonHighPriority )
		{
			// The as-cast yields null for anything that is not a Module, which falls through to
			// false.
			Module module = getSelectedConstruction() as Module;
			if( module != null )
			{
				// Modules with priority controls get them in any state, other modules only once
				// Placed; the out value is the inverse of the current priority, so the button
				// offers the toggle.
				if( module.hasFlag( ModuleType.FlagPriorityControls ) )
				{
					buttonHighPriority = !module.isHighPriority();

					return true;
				}
				else if( module.getState() == BuildableState.Placed )
				{
					buttonHighPriority = !module.isHighPriority();

					return true;
				}
			}

			buttonHighPriority = false;
			return false;
		}


		// refreshOutlines()
		// =================
		public static void refreshOutlines()
		{
			// Repeats the outline rebuild done at the end of select without changing the
			// selection.
			clearSelectionOutlines();
			if( mSelected != null )
			{
				addSelectionOutlines( mSelected, null );

				if( mLinkTarget != null )
				{
					addSelectionOutlines( mLinkTarget, mSelected );
				}
			}
		}


		// addSelectionOutlines()
		// ======================

		private static void addSelectionOutlines( Selectable selectable, Selectable linkTarget )
		{
			ResourceList resourceList = ResourceList.getInstance();

			// Selectable object outline effect.
			GameObject model = selectable.getSelectionModel();
			// A selectable without a selection model gets no outline but can still get the link
			// line below.
			if( model != null )
			{
				if( selectable.useExtrudedSelection() )
				{
					// Each skinned renderer's material is replaced with a copy of the character
					// selection material that carries the original texture and tint colours; the
					// original material is kept in a MaterialComponent on the renderer's object.
					SkinnedMeshRenderer[] renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
					for( int i = 0; i < renderers.Length; ++i )
					{
						Renderer renderer = renderers[i];
						Material material = renderers[i].material;
						Material outlineMaterial = UnityEngine.Object.Instantiate( resourceList.Materials.SelectionCharacters );
						outlineMaterial.color = GuiStyles.UiColorSelection;
						outlineMaterial.mainTexture = material.mainTexture;
						// These three checks are not exclusive: when more than one matches, a
						// later block overwrites the TintTex and tint colours set by an earlier
						// one.
						if( material.HasProperty( ShaderProperty.SkinTint ) &&
							material.HasProperty( ShaderProperty.TintTex ) )
						{
							outlineMaterial.SetTexture( ShaderProperty.TintTex, material.GetTexture( ShaderProperty.TintTex ) );
							outlineMaterial.SetColor( ShaderProperty.TintR, material.GetColor( ShaderProperty.SkinTint ) );
							outlineMaterial.SetColor( ShaderProperty.TintG, material.GetColor( ShaderProperty.HairTint ) );
							outlineMaterial.SetColor( ShaderProperty.TintB, material.GetColor( ShaderProperty.HatTint ) );
						}
						if( material.HasProperty( ShaderProperty.EmissionColor ) &&
							material.HasProperty( ShaderProperty.ColorEmissionTex ) )
						{
							outlineMaterial.SetTexture( ShaderProperty.TintTex, material.GetTexture( ShaderProperty.ColorEmissionTex ) );
							outlineMaterial.SetColor( ShaderProperty.TintR, material.GetColor( ShaderProperty.EmissionColor ) );
							outlineMaterial.SetColor( ShaderProperty.TintG, Color.white );
							outlineMaterial.SetColor( ShaderProperty.TintB, Color.white );
						}
						if( material.HasProperty( ShaderProperty.PrimaryTint ) &&
							material.HasProperty( ShaderProperty.TintTex ) )
						{
							outlineMaterial.SetTexture( ShaderProperty.TintTex, material.GetTexture( ShaderProperty.TintTex ) );
							outlineMaterial.SetColor( ShaderProperty.TintR, material.GetColor( ShaderProperty.PrimaryTint ) );
							if( material.HasProperty( ShaderProperty.SecondaryTint ) )
							{
								outlineMaterial.SetColor( ShaderProperty.TintG, material.GetColor( ShaderProperty.SecondaryTint ) );
							}

							outlineMaterial.SetColor( ShaderProperty.TintB, Color.white );
						}

						outlineMaterial.SetFloat( ShaderProperty.OutlineWidth, selectable.getOutlineWidth() );

						var materialComponent = renderers[i].gameObject.AddComponent<MaterialComponent>();
						materialComponent.setMaterial( material );

						renderer.material = outlineMaterial;
					}

					selectable.getSelectionModel().smoothRecursive();
				}
				else
				{
					// Every other mesh object gets a new SelectionElement parent holding an
					// outline clone and a stencil clone; only that parent is tracked, so
					// destroying it removes both clones.
					MeshFilter[] filters = model.GetComponentsInChildren<MeshFilter>();

					if( filters != null )
					{
						for( int i = 0; i < filters.Length; ++i )
						{
							GameObject filterObject = filters[i].gameObject;

							// Clones are tagged SelectionObject and parented under the mesh
							// object, so this tag check keeps existing outline clones from being
							// outlined again on a later rebuild.
							if( !filterObject.CompareTag( "SelectionObject" ) &&
								!filterObject.name.Contains( "_plant" ) ) // HACK: Plants do not currently work with selection outlines, because of their renderQueue settings.
							{
								GameObject parent = new GameObject();
								parent.name = "SelectionElement";

								GameObject outline = shallowClone( filterObject );
								outline.name = "Selection Outline - " + outline.name;

								Material outlineMaterial = null;
								outlineMaterial = UnityEngine.Object.Instantiate( resourceList.Materials.SelectionExtruded );
								outlineMaterial.color = GuiStyles.UiColorSelection;
								outlineMaterial.SetFloat( ShaderProperty.OutlineWidth, selectable.getOutlineWidth() );

								outline.destroyChildrenWithComponent<ParticleSystem>();
								outline.smoothRecursive();
								outline.setMaterialRecursive( outlineMaterial, false );

								// Parented with worldPositionStays false and then given a zero
								// local transform, so the clone sits exactly on the parent, which
								// in turn sits on the source mesh object.
								outline.transform.SetParent( parent.transform, false );
								outline.tag = "SelectionObject";
								outline.transform.localPosition = Vector3.zero;
								outline.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
								outline.transform.localScale = Vector3.one;

								GameObject stencil = shallowClone( filterObject );
								stencil.name = "Selection Stencil - " + stencil.name;

								Material stencilMaterial = UnityEngine.Object.Instantiate( ResourceList.getInstance().Materials.SelectionStencil );

								stencil.destroyChildrenWithComponent<ParticleSystem>();
								stencil.setMaterialRecursive( stencilMaterial, false );

								stencil.transform.SetParent( parent.transform, false );
								stencil.tag = "SelectionObject";
								stencil.transform.localPosition = Vector3.zero;
								stencil.transform.rotation = filterObject.transform.rotation;
								stencil.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
								stencil.transform.localScale = Vector3.one;

								// Add to hierarchy.
								parent.transform.SetParent( filterObject.transform, false );

								parent.tag = "SelectionObject";

								mSelectionObjects.Add( parent );
							}
						}
					}
				}
			}

			// Both objects must be Constructions here. The height difference is removed before
			// normalising so the offsets are horizontal. Example: with centres 10 units apart and
			// radii 2 and 3, the line starts 2.35 units from one centre and ends 3.35 units from
			// the other, leaving a 4.3 unit line.
			if( linkTarget != null )
			{
				Vector3 selectedPosition = ( (Construction)selectable ).getFloorPosition();
				Vector3 linkPosition = ( (Construction)linkTarget ).getFloorPosition();
				Vector3 diff = ( linkPosition - selectedPosition );
				diff.y = 0;
				diff.Normalize();
				selectedPosition += diff * ( selectable.getRadius() + 0.35f );
				linkPosition -= diff * ( linkTarget.getRadius() + 0.35f );

				mSelectionObjects.Add( Util.createLine( selectedPosition, linkPosition, null, 0.5f ) );
			}
		}


		// shallowClone()
		// ==============

		private static GameObject shallowClone( GameObject gameObject )
		{
			// Instantiate copies the whole hierarchy, so the children and the collider are removed
			// to leave a single mesh copy on layer 0.
			GameObject clone = UnityEngine.Object.Instantiate( gameObject );
			clone.layer = 0;

			// Unity's Destroy is deferred until the end of the frame, so childCount does not
			// shrink during this loop and every child is reached.
			for( int i = 0; i < clone.transform.childCount; ++i )
			{
				UnityEngine.Object.Destroy( clone.transform.GetChild( i ).gameObject );
			}

			Collider collider = clone.GetComponent<Collider>();
			if( collider != null )
			{
				UnityEngine.Object.Destroy( collider );
			}

			return clone;
		}


		// clearSelectionOutlines()
		// ========================

		private static void clearSelectionOutlines()
		{
			// Destroying each tracked root also removes its children; the list is then emptied so
			// the next rebuild starts fresh.
			foreach( GameObject selectionObject in mSelectionObjects )
			{
				UnityEngine.Object.Destroy( selectionObject );
			}

			mSelectionObjects.Clear();
		}


		private static Selectable mSelected = null;
		private static Selectable mLinkTarget = null;

		/// <summary>
		/// Roots of every outline and link-line object currently shown; filled only by
		/// addSelectionOutlines and emptied only by clearSelectionOutlines.
		/// </summary>
		private static List<GameObject> mSelectionObjects = new List<GameObject>();
	}
}
