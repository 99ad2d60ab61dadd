/*
 * Serializable group of shared material references; the selection code instantiates copies of the
 * selection materials before changing colour or width, so these shared assets are left unchanged.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	// Custom class that provides references to shared materials.
	[System.Serializable]
	public class MaterialContainer
	{
		public Material Terrain;

		public Material Sprite;
		public Material PlainColor;

		public Material Laser;

		public Material LinkLines;
		public Material SelectionExtruded;
		public Material SelectionStencil;
		public Material SelectionCharacters;

		public Material Cable;
		public Material Path;

		public Material CorridorOpaque;
		public Material CorridorBase;
		public Material CorridorTranslucent;

		public Material Skydome;
		public Material SkydomeClose;

		public Material GuiLines;
		public Material ComponentUnderConstruction;
	}
}
