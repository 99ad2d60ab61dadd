/*
 * Loads the help entries once, at construction, from the Xml/help text resource into a dictionary
 * keyed by id. Each item then sets up its highlights against all the items, ordered with the
 * longest title first. loadItem fills in missing attributes from conventions based on the id and
 * collects the link ids found in links elements. findItem looks an item up by id and returns null
 * when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class HelpManager : Singleton<HelpManager>
	{
		private Dictionary<string, HelpItem> mItems;

		public HelpManager()
		{
			load();
		}

		private void load()
		{
			PerformanceTimer timer = new PerformanceTimer();
			TextAsset asset = (TextAsset)Resources.Load( "Xml/help" );

			XmlDocument doc = new XmlDocument();
			doc.LoadXml( asset.text );

			mItems = new Dictionary<string, HelpItem>();
			XmlNode root = doc.FirstChild;

			// Only direct children of the first node that are named item are loaded; any other
			// nodes are skipped.
			foreach( XmlNode helpItem in root.ChildNodes )
			{
				if( helpItem.Name == "item" )
				{
					XmlElement element = helpItem as XmlElement;
					if( element != null )
					{
						loadItem( element );
					}
				}
			}

			// Create a duplicate that is sorted, and set up highlights.
			List<HelpItem> sortedItems = new List<HelpItem>();
			sortedItems.AddRange( mItems.Values );
			// Titles of equal length have no defined order, since List.Sort is not stable.
			sortedItems.Sort( delegate (HelpItem i1, HelpItem i2){
				// Compare in reverse order, because longest title should come first.
				return i2.getTitle().Length - i1.getTitle().Length;
			} );
			foreach( HelpItem item in sortedItems )
			{
				item.highlight( sortedItems );
			}

			timer.log( "Loaded " + mItems.Count + " help items" );
		}

		private void loadItem( XmlElement item )
		{
			string id = item.GetAttribute( "id" );
			string title = item.GetAttribute( "title" );
			string text = item.GetAttribute( "text" );
			string icon = item.GetAttribute( "icon" );

			// A missing id is only logged; the item is still built and added under the empty id.
			if( id.Length == 0 )
			{
				Debug.LogWarning( "Item has no id: " + item.Name );
			}

			if( title.Length > 0 )
			{
				title = StringList.get( title );
			}
			else
			{
				// Defaults come from the converted id: the title key, then help_ plus the id for
				// the text (null if that string does not exist), then icon_ plus the id for the
				// icon.
				title = StringList.get( Util.camelCaseToLowercase( id ) );
			}

			if( text.Length > 0 )
			{
				text = StringList.get( text ).Trim();
			}
			else
			{
				string name = "help_" + Util.camelCaseToLowercase( id );
				if( StringList.exists( name ) )
				{
					text = StringList.get( name );
				}
				else
				{
					text = null;
				}
			}

			if( icon.Length == 0 )
			{
				icon = "icon_" + Util.camelCaseToLowercase( id );
			}

			HelpItem helpItem = new HelpItem( id, title, text, icon );

			// Add links
			foreach( XmlNode childNode in item.ChildNodes )
			{
				XmlElement child = childNode as XmlElement;
				if( child != null && child.Name == "links" )
				{
					string linksTitle = child.GetAttribute( "title" );
					if( linksTitle.Length > 0 )
					{
						helpItem.setLinksTitle( StringList.get( linksTitle ) );
					}

					foreach( XmlNode linkNode in child.ChildNodes )
					{
						XmlElement link = linkNode as XmlElement;
						if( link != null )
						{
							helpItem.addLink( link.GetAttribute( "id" ) );
						}
					}
				}
			}

			// Dictionary.Add throws on a repeated id, including a second item with no id.
			mItems.Add( helpItem.getId(), helpItem );
		}

		public HelpItem findItem( string id )
		{
			if( mItems.ContainsKey( id ) )
			{
				return mItems[id];
			}

			return null;
		}
	}
}
