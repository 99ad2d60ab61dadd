/*
 * Holds game-wide production caps through the singleton: one cap on the number of bots and one cap
 * for each resource type that has the Managed flag. Each cap is wrapped in a RefInt and starts at
 * int.MaxValue, which means no limit. serialize writes the bot cap and one integer per managed
 * type, and deserialize reads the same keys back into the existing RefInts in place, so references
 * already handed out by getResourceLimit or getBotLimit keep seeing the loaded values.
 * isUnderLimit answers whether a production component may keep producing.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ManufactureLimits : Singleton<ManufactureLimits>
	{
		private const string c_botLimitName = "bot-limit";

		public ManufactureLimits()
		{
			// Create bot limit.
			m_botLimit = new RefInt( 0 );
			m_botLimit.set( int.MaxValue );

			// Create the resource limits.
			foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
			{
				if ( resourceType.hasFlag( Resource.Flag.Managed ) )
				{
					m_resourceLimits.Add( resourceType, new RefInt( int.MaxValue ) );
				}
			}
		}

		public void serialize( XmlNode parent, string name )
		{
			XmlNode node = Serialization.createNode( parent, name );
			if ( node != null )
			{
				Serialization.serializeInt( node, c_botLimitName, m_botLimit.get() );
				foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
				{
					if ( resourceType.hasFlag( Resource.Flag.Managed ) )
					{
						// The key comes from the runtime class name of the resource type, so a
						// type whose class is X is stored as "X-limit"; deserialize must build the
						// same key to read it back.
						string typeName = resourceType.GetType().Name;
						Serialization.serializeInt( node, typeName + "-limit", m_resourceLimits[resourceType].get() );
					}
				}
			}
		}

		public void deserialize( XmlNode node )
		{
			if ( node != null )
			{
				// Read bot limit.
				m_botLimit.set( Serialization.deserializeInt( node[c_botLimitName] ) );

				// Read the resource limits.
				foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
				{
					if ( resourceType.hasFlag( Resource.Flag.Managed ) )
					{
						string name = resourceType.GetType().Name;
						// The dictionary entry always exists here because the constructor added
						// every Managed type.
						m_resourceLimits[resourceType].set( Serialization.deserializeInt( node[name + "-limit"] ) );
					}
				}
			}
		}

		/// <summary>
		/// Returns null for resource types without the Managed flag, since only those have an
		/// entry.
		/// </summary>
		public RefInt getResourceLimit( ResourceType resourceType ) { RefInt result; m_resourceLimits.TryGetValue( resourceType, out result ); return result; }	
		public RefInt getBotLimit() { return m_botLimit; }

		public bool isUnderLimit( ConstructionComponent component )
		{
			ComponentType componentType = component.getComponentType();
			if ( componentType.getProduction() != null && componentType.getProduction().Count > 0 )
			{
				// Only the first production item decides the cap.
				ProductionItem output = componentType.getProduction()[0];
				ResourceType resourceType = output.getResourceType();

				RefInt resourceLimit;
				if ( resourceType != null && m_resourceLimits.TryGetValue( resourceType, out resourceLimit ) )
				{
					// Example: with 40 units in stock and a limit of 50 this returns true; at 50
					// it returns false.
					return Resource.getTotalAmounts().getAmount( resourceType ) < resourceLimit.get();
				}
				else if ( output.getBotType() != null )
				{
					return Character.getCountOfType<Bot>() < m_botLimit.get();
				}
			}

			// Components with no production, or whose first output is neither a capped resource
			// nor a bot, are never limited.
			return true;
		}

		// Fields.
		private RefInt m_botLimit;
		private Dictionary<ResourceType, RefInt> m_resourceLimits = new Dictionary<ResourceType, RefInt>();
	}
}
