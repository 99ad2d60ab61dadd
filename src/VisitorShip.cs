/*
 * Runs a visitor ship from landing to take-off. On landing, unless landIntruders handles it, it
 * spawns mVisitorCount guests who own the ship and are counted as pending, with their state set by
 * the event's setStatus or, for tourists, a morale decay. Guests report back through
 * onVisitorReturned, which counts down the pending ones and counts the living ones. canTakeOff
 * waits until none are pending or MaxStayTime has passed. At take-off an event ship pays its
 * rewards in proportion to the returned guests, and the counts and the event are saved with the
 * ship.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Brings visitors, either tourists or the ones of an accepted transmission, and waits for them to
	// come back before taking off; a transmission pays its coin reward for the visitors that return.
	// Like the colonist ship, it can bring intruders instead.
	public class VisitorShip : LandingShip
	{
		/// <summary>
		/// This is compared with mStateTime in canTakeOff; once it is passed, the ship may leave
		/// with visitors still out.
		/// </summary>
		private const float MaxStayTime = 900.0f;

		private VisitorShipType mShipType;
		private VisitorEvent mVisitorEvent;
		private int mVisitorCount;
		private int mPendingVisitors;
		private int mReturnedVisitors;

		protected override void init(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count)
		{
			base.init(targetModule, size, visitorShipType);

			mShipType = visitorShipType;
			// For tourists, size alone sets the count: 5 to 8 when Large and 2 to 4 otherwise,
			// because Unity's int Random.Range excludes its maximum.
			mVisitorCount = size == Size.Large ? Random.Range(5, 9) : Random.Range(2, 5);
		}

		public void setVisitorEvent(VisitorEvent visitorEvent)
		{
			mVisitorEvent = visitorEvent;
			// This must come after init, whose random count would otherwise replace the event's
			// count.
			mVisitorCount = visitorEvent.getVisitorCount();
		}

		public override void onLanded()
		{
			base.onLanded();

			// An intruder landing spawns no visitors, so the pending count stays 0 and take-off
			// waits only on the base check.
			if (landIntruders())
			{
				return;
			}

			for (int i = 0; i < mVisitorCount; ++i)
			{
				Guest visitor = (Guest)Character.create(SpecializationList.VisitorInstance, getSpawnPosition(i), Location.Exterior);
				visitor.setOwnedShip(this);
				addPendingVisitor();

				if (mVisitorEvent != null)
				{
					mVisitorEvent.getVisitorEventType().setStatus(visitor);
				}
				else
				{
					// Tourists come to have a good time in the colony.
					visitor.decayIndicator(CharacterIndicator.Morale, Random.Range(0.2f, 0.5f));
				}
			}
		}

		public void addPendingVisitor()
		{
			++mPendingVisitors;
		}

		public void onVisitorReturned(Human visitor)
		{
			--mPendingVisitors;
			if (!visitor.isDead())
			{
				++mReturnedVisitors;
			}
		}

		protected override bool canTakeOff()
		{
			return base.canTakeOff() && (mPendingVisitors <= 0 || mStateTime > MaxStayTime);
		}

		public override void onTakeOff()
		{
			base.onTakeOff();

			if (mVisitorEvent != null && mReturnedVisitors > 0 && mVisitorCount > 0)
			{
				// The rewards are shared by the visitors who came back
				int returned = Mathf.Min(mReturnedVisitors, mVisitorCount);
				// For example, a 200-coin event with 4 visitors of whom 3 return pays 200 * 3 / 4
				// = 150 coins. Integer division rounds down, Min caps the payout at the full
				// reward, and the mVisitorCount check above avoids dividing by zero.
				int coins = mVisitorEvent.getVisitorEventType().getCoinsReward() * returned / mVisitorCount;
				Resource.addInmaterialResource(new ResourceAmount(ResourceTypeList.CoinsInstance, coins));
				Colony.getInstance().addPrestige(mVisitorEvent.getVisitorEventType().getPrestigeReward() * returned / mVisitorCount);
			}
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.Visitor;
		}

		protected override GameObject getPrefab()
		{
			string type = mShipType == VisitorShipType.Military ? "Military" : "Civilian";
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabVisitorShip" + (mSize == Size.Large ? "Large" : "Small") + type);
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			// This relies on base.serialize having appended this ship's node as the last child of
			// parent.
			XmlNode node = parent.LastChild;
			Serialization.serializeInt(node, "ship-type", (int)mShipType);
			Serialization.serializeInt(node, "visitor-count", mVisitorCount);
			Serialization.serializeInt(node, "pending-visitors", mPendingVisitors);
			Serialization.serializeInt(node, "returned-visitors", mReturnedVisitors);

			if (mVisitorEvent != null)
			{
				mVisitorEvent.serialize(node, "visitor-event");
			}
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);

			mShipType = (VisitorShipType)Serialization.deserializeInt(node["ship-type"]);
			mVisitorCount = Serialization.deserializeInt(node["visitor-count"]);
			mPendingVisitors = Serialization.deserializeInt(node["pending-visitors"]);
			mReturnedVisitors = Serialization.deserializeInt(node["returned-visitors"]);

			XmlNode visitorEventNode = node["visitor-event"];
			if (visitorEventNode != null)
			{
				// Only event ships write a visitor-event node, so for tourists mVisitorEvent stays
				// null and onTakeOff pays nothing.
				mVisitorEvent = new VisitorEvent();
				mVisitorEvent.deserialize(visitorEventNode);
			}
		}
	}
}
