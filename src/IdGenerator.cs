using System.Xml;

namespace Planetbase
{
	// Sets up IDs for Planetbase, which are saved in a savegame as an XML
	public class IdGenerator : Singleton<IdGenerator>
	{
		public const int InvalidId = -1;
		
		// Normal IDs
		private int mNextId;
		
		// Separate IDs for bots
		private int mNextBotId;

		public int generate()
		{
			return mNextId++;
		}
		
		// Generates IDs for bots
		public int generateBot()
		{
			return mNextBotId++;
		}

		// Serializes IDs, so when you save the data they will be saved as IDs
		public void serialize( XmlNode rootNode, string name )
		{
			XmlNode node = Serialization.createNode( rootNode, name );
			Serialization.serializeInt( node, "next-id", mNextId );
			
			// Serializes the bot's ID as well
			Serialization.serializeInt( node, "next-bot-id", mNextBotId );
		}

		public void deserialize( XmlNode node )
		{
			mNextId = Serialization.deserializeInt( node["next-id"] );
			
			// Deserializes the bot's ID as well
			mNextBotId = Serialization.deserializeInt( node["next-bot-id"] );
		}
	}
}
