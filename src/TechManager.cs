/*
 * Keeps the set of acquired techs and reports whether a tech, or a bot specialization that needs
 * one, is available. acquire records the tech and then calls the completion callback set by init,
 * so init must come first. The set is saved and restored by each tech's class name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class TechManager : Singleton<TechManager>
	{
		private GuiDefinitions.Callback mCompletionCallback;

		private HashSet<Tech> mAcquiredTechs = new HashSet<Tech>();

		// Methods

		public void acquire(Tech tech)
		{
			// Acquiring a tech twice leaves the set unchanged but still fires the callback.
			mAcquiredTechs.Add(tech);
			mCompletionCallback(tech);
		}

		public void serialize(XmlNode rootNode, string name)
		{
			var _node = Serialization.createNode(rootNode, name, null);
			foreach (var tech in mAcquiredTechs)
			{
				Serialization.serializeString(_node, "tech", tech.GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			if (null != node)
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					mAcquiredTechs.Add(TypeList<Tech, TechList>.find(Serialization.deserializeString(childNode)));
				}
			}
		}

		public bool isAcquired(Tech tech)
		{
			return mAcquiredTechs.Contains(tech);
		}

		public bool isBotSpecializationEnabled(Specialization specialization)
		{
			// A specialization with no required tech is always enabled.
			return null == specialization.getRequiredTech() ||
					isAcquired(specialization.getRequiredTech());
		}

		public void init(GuiDefinitions.Callback completionCallback)
		{
			mCompletionCallback = completionCallback;
		}

		public int getAcquiredCount()
		{
			return mAcquiredTechs.Count;
		}
	}
}
