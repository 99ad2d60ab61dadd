/*
 * Tracks one illness: its type, how long it has lasted, a random end time and a separate contagion
 * clock. update advances both clocks and returns true once the condition has run past its end
 * time. The three timers are saved to and read from XML together with the type's class name.
 */
using UnityEngine;
using System.Xml;

namespace Planetbase
{
	/** Condition that may befall a character.
	 * @see ConditionType */
	public class Condition
	{
		/// <summary>
		/// Private so that instances come only from the two create methods.
		/// </summary>
		private Condition()
		{

		}
		
		public static Condition create(ConditionType conditionType)
		{
			Condition condition = new Condition();
			condition.mConditionType = conditionType;
			// A type with both times at zero leaves mConditionTime at 0, which update treats as
			// never ending; min 60 and max 120 picks a random time in that range.
			if((conditionType.getMinTime() > 0.0f) || (conditionType.getMaxTime() > 0.0f))
			{
				condition.mConditionTime = Random.Range(conditionType.getMinTime(), conditionType.getMaxTime());
			}
			
			return condition;
		}

		public static Condition create(XmlNode xmlNode)
		{
			Condition condition = new Condition();
			condition.deserialize(xmlNode);
			return condition;
		}
		
		public ConditionType getConditionType()
		{
			return mConditionType;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, mConditionType.GetType().Name);
			Serialization.serializeFloat(node, "time", mTime);
			Serialization.serializeFloat(node, "condition-time", mConditionTime);
			Serialization.serializeFloat(node, "contagion-time", mContagionTime);
		}

		private void deserialize(XmlNode node)
		{
			mConditionType = TypeList<ConditionType, ConditionTypeList>.find(Serialization.deserializeType(node));
			mTime = Serialization.deserializeFloat(node["time"]);
			mConditionTime = Serialization.deserializeFloat(node["condition-time"]);
			mContagionTime = Serialization.deserializeFloat(node["contagion-time"]);
		}

		public string getDescription()
		{
			return "Condition: "+mTime.ToString("n2")+"s, Contagion: "+mContagionTime.ToString("n2")+"s";
		}

		/** Update method. Conditions will evolve over time and eventually indicate that the associated character is sick. */
		public bool update(float timeStep)
		{
			// Both clocks advance together; with a 90 s end time, the step that takes mTime past
			// 90 returns true.
			mTime += timeStep;
			mContagionTime += timeStep;
			// Non-positive condition time means that the condition never ends.
			return ((mConditionTime > 0) && (mTime > mConditionTime));
		}

		public float getContagionTime()
		{
			return mContagionTime;
		}
		
		public void resetContagionTime()
		{
			// Sets the contagion clock back to zero, so the next contagion check starts a full
			// interval from now.
			mContagionTime = 0.0f;
		}
		
		public bool hasFlag(int flag)
		{
			return mConditionType.hasFlag(flag);
		}

		private float			mConditionTime;
		private float			mTime;
		private float			mContagionTime;
		private ConditionType	mConditionType;
	}
}
