/*
 * Schedules incoming visitor-ship transmissions. When nothing is pending, update picks a random
 * event type and ship size and starts a 900-second countdown. When the countdown ends and a
 * landing module fits the ship, a roll against the radio interception chance decides whether a
 * message is posted; either way the event is dropped and a new one is chosen. The chance is
 * refreshed every 1.5 seconds. Clicking the message calls the UI callback given to init, and
 * accepting the transmission hands the event to LandingShipManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


namespace Planetbase
{
    public class VisitorEventManager : Singleton<VisitorEventManager>
    {
        private const float TickPeriod = 1.5f;

        private GuiDefinitions.Callback mTransmissionCallback;
        private VisitorEvent mNextEvent = null;
        private float mNextEventTime = 0.0f;
        private float mRadioInterceptionChance = 0.0f;

        /// <summary>
        /// Starts at TickPeriod so the first update refreshes the interception chance immediately.
        /// </summary>
        private float mTimeSinceTick = TickPeriod;

        public void init(GuiDefinitions.Callback transmissionCallback)
        {
            mTransmissionCallback = transmissionCallback;
        }

        // Serialization.
        public void serialize(XmlNode rootNode, string name)
        {
            XmlNode node = Serialization.createNode(rootNode, name, null);
            Serialization.serializeFloat(node, "next-event-time", mNextEventTime);
            // The event node is written only when an event is pending.
            if(mNextEvent != null) mNextEvent.serialize(node, "visitor-event");
        }

        public void deserialize(XmlNode node)
        {
            if(node != null)
            {
                mNextEventTime = Serialization.deserializeFloat(node["next-event-time"]);
                // A placeholder event is created so that deserialize can fill in its fields; when
                // the node is null, the current state is left unchanged. A save made while no event
                // was pending has no event node.
                XmlNode visitorEventNode = node["visitor-event"];
                if(visitorEventNode != null)
                {
                    mNextEvent = new VisitorEvent(null, 0); // Creating a new event before deserializing it.
                    mNextEvent.deserialize(visitorEventNode);
                }
            }
        }

        public void update(float timeStep)
        {
            if(mNextEvent == null) // Set event type if none are pending. In the beggining of the game or after landing the current event. This list is randomized in the next lines.
            {
                // The integer Random.Range excludes its upper bound, so the ship size is between 5
                // and 15.
                mNextEvent = new VisitorEvent(getRandomEvent(), Random.Range(5, 16));
                mNextEventTime = GameplayConstants.EventPeriod;
            }

            mNextEventTime -= timeStep;
            // Without a landing module for the ship size, the countdown keeps going below zero and
            // the test repeats on every update until one becomes available.
            if(mNextEventTime <= 0.0f && mNextEvent != null && LandingShipManager.findLandingModule(mNextEvent.getShipSize()) != null) // Check landing facilities before triggering event. Validates when current event time runs out instead of just after landing. This makes the ship eventually wait for the next landing cycle instead of just instantly returning, what would be weird.
            {
                // Example: with a chance of 0.3, a roll of 0.25 posts the transmission and a roll
                // of 0.6 drops the event without any message.
                if(Random.Range(0.0f, 1.0f) <= mRadioInterceptionChance) // Depending on signal interception chance can not intercept any radio signal and the visitor ship never lands.
                {
                    onEventTriggered(mNextEvent);
                }
                mNextEvent = null; // Clears event type so a new one is selected.
            }

            // Recalculate chance of receiving messages from additional ships.
            if(mTimeSinceTick >= TickPeriod)
            {
                tick();
                mTimeSinceTick = 0.0f;
            }
            mTimeSinceTick += timeStep;
        }

        private void tick()
        {
            mRadioInterceptionChance = Module.calculateRadioInterceptionChance();
        }

        public float getRadioInterceptionChance() { return mRadioInterceptionChance; }

        // Triggers notification.
        public void onEventTriggered(VisitorEvent visitorEvent)
        {
            Message message = new Message(StringList.get("message_incoming_transmission"),
                TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon(),
                new GuiDefinitions.Callback(onEventClicked), visitorEvent, Message.FlagImportant);
            Singleton<MessageLog>.getInstance().addMessage(message);
        }

        // Clicked notification, trigger callback for UI manager.
        private void onEventClicked(object eventObject)
        {
            // The callback is set in init, so init must run before any transmission message can be
            // clicked.
            mTransmissionCallback(eventObject);
        }

        // Clicked notification, trigger callback for landing manager.
        public void onEventAccepted(object eventTypeObject)
        {
            Singleton<LandingShipManager>.getInstance().generateVisitorEvent((VisitorEvent)eventTypeObject);
        }

        // Returns an available visitor event.
        private VisitorEventType getRandomEvent()
        {
            List<VisitorEventType> visitorEvents = TypeList<VisitorEventType, VisitorEventTypeList>.get();
            // The integer overload excludes the count, so every event type in the list has an
            // equal chance of being picked.
            return visitorEvents[Random.Range(0, visitorEvents.Count)];
        }
    }
}
// EOF
