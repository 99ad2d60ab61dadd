/*
 * Keeps a rolling history of Backlog samples for each tracked statistic, keyed by name. The stats
 * are one per resource type and per specialization, colonist, bot and guest counts, and power,
 * water and oxygen balances plus power and water storage. update accumulates time and calls
 * refresh once per sixth of a day-night cycle to sample every stat. The histories can be read out,
 * are serialized as counter nodes, and are restored by matching type names.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	// Collects statistics about various gameplay-related properties, such as:
	// - number of bots and colonists
	// - balance of power and water
	public class StatsCollector : Singleton<StatsCollector>
	{
		public const float RefreshesPerDay = 6f; // For the sake of consistency, do not set to a value >= 24.
		public const int Backlog = 48; // Number of stat points that are recorded.

		public const string StatPowerBalance = "PowerBalance";
		public const string StatWaterBalance = "WaterBalance";
		public const string StatOxygenBalance = "OxygenBalance";
		public const string StatPowerStorage = "PowerStorage";
		public const string StatWaterStorage = "WaterStorage";

		private float mTime;
		private float mRefreshPeriod;
		private Dictionary<string, CountHistory> mData = new Dictionary<string, CountHistory>();

		public StatsCollector ()
		{
			// Initialize counters
			foreach( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
			{
				// Keys are concrete class names, which refresh reuses for its lookups. Two types
				// with the same name would make Add throw.
				addStat( resourceType.GetType() );
			}

			foreach( Specialization specialization in TypeList<Specialization, SpecializationList>.get() )
			{
				addStat( specialization.GetType() );
			}

			addStat( typeof( Colonist ) );
			addStat( typeof( Bot ) );
			addStat( typeof( Guest ) );

			addStat( StatPowerBalance );
			addStat( StatWaterBalance );
			addStat( StatOxygenBalance );

			addStat( StatPowerStorage );
			addStat( StatWaterStorage );

			// Initialize update time.
			mRefreshPeriod = Singleton<EnvironmentManager>.getInstance().getDayTime() + Singleton<EnvironmentManager>.getInstance().getNightTime();
			// For example, a 240-second day plus a 120-second night gives a 60-second refresh
			// period.
			mRefreshPeriod /= RefreshesPerDay;

			// Starting at the full period makes the first update with a positive time step refresh
			// at once.
			mTime = mRefreshPeriod;
		}

		private void addStat( Type type )
		{
			addStat( type.Name );
		}

		private void addStat( string name )
		{
			mData.Add( name, new CountHistory( name, Backlog ) );
		}

		public void update( float timeStep )
		{
			mTime += timeStep;

			if( mTime > mRefreshPeriod )
			{
				refresh();

				// Resetting to zero drops any overshoot, so each period counts from the frame the
				// refresh happened.
				mTime = 0f;
			}
		}

		private void refresh()
		{
			foreach( ResourceAmount resourceAmount in Resource.getTotalAmounts() )
			{
				string typeName = resourceAmount.getResourceType().GetType().Name;
				// Every resource type that getTotalAmounts reports must have been registered in
				// the constructor, or this indexer throws.
				CountHistory history = mData[ typeName ];

				history.add( resourceAmount.getAmount() );
			}

			foreach( Specialization specialization in TypeList<Specialization, SpecializationList>.get() )
			{
				int count = Character.getCountOfSpecialization( specialization );
				mData[specialization.GetType().Name].add( count );
			}

			int colonistCount = Character.getCountOfType<Colonist>();
			int guestCount = Character.getCountOfType<Guest>();
			mData[ typeof( Colonist ).Name ].add( colonistCount );
			mData[ typeof( Bot ).Name ].add( Character.getCountOfType<Bot>() );
			mData[ typeof( Guest ).Name ].add( guestCount );

			mData[StatPowerBalance].add( Module.getOverallPowerBalance() );
			mData[StatWaterBalance].add( Module.getOverallWaterBalance() );
			// Oxygen balance is generation minus a fixed per-person consumption for colonists and
			// guests; bots are not included.
			mData[StatOxygenBalance].add( Module.getOverallOxygenGeneration() - (colonistCount + guestCount)*GameplayConstants.HumanOxygenConsumption );

			mData[StatPowerStorage].add( Module.getOverallPowerStorage() );
			mData[StatWaterStorage].add( Module.getOverallWaterStorage() );
		}

		public int getEvolution( Type type )
		{
			return getEvolution( type.Name );
		}

		public int getEvolution( string name )
		{
			// The name must be a registered stat; an unknown name throws KeyNotFoundException.
			return mData[name].getEvolution();
		}
			
		public void serialize( XmlNode parent, string name )
		{
			XmlNode rootNode = Serialization.createNode( parent, name );
			foreach( CountHistory counter in mData.Values )
			{
				counter.serialize( rootNode, "counter" );
			}
		}

		public void deserialize( XmlNode node )
		{
			foreach( XmlNode child in node.ChildNodes )
			{
				if( child.Name == "counter" )
				{
					string typeName = Serialization.deserializeType( child );
					// Counters with unknown names are skipped, and stats missing from the save
					// keep their current history.
					if( mData.ContainsKey( typeName ) )
					{
						mData[typeName].deserialize( child );
					}
				}
			}
		}

		public Dictionary<string, CountHistory> getData()
		{
			return mData;
		}
	}
}
