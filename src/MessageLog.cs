/*
 * Keeps visible messages in arrival order. It drops exact repeats, folds messages sharing a
 * condensed counterpart into one counted entry, and dismisses the oldest ordinary message past
 * five. update ticks each message and removes at most one expired message per call.
 */
using System.Collections.Generic;

namespace Planetbase
{
	// Holds the messages which are shown in the top bar.
	public class MessageLog : Singleton<MessageLog>
	{
		private const int MaxMessages = 5;

		private List<Message> mMessages = new List<Message>();

		public void addMessage(Message message)
		{
			// Ignore the message if the same one is already shown
			for (int i = 0; i < mMessages.Count; i++)
			{
				// A repeat matches on description text, including any count suffix, and on the
				// same target selectable.
				if (mMessages[i].getDescription() == message.getDescription() && mMessages[i].getTargetSelectable() == message.getTargetSelectable())
				{
					return;
				}
			}

			Message condensedMessage = message.getCondensedMessage();
			if (condensedMessage != null)
			{
				for (int i = 0; i < mMessages.Count; i++)
				{
					Message existingMessage = mMessages[i];

					// Increase count of existing condensed message
					if (existingMessage == condensedMessage)
					{

						// A condensed entry older than 2 restarts its lifetime so the new count
						// stays visible.
						if (condensedMessage.getTimeElapsed() > 2.0f)
						{
							condensedMessage.init();
						}

						condensedMessage.setTargetPosition(existingMessage.getTargetPosition());
						condensedMessage.setCondensationCount(condensedMessage.getCondensationCount() + 1);

						return;
					}
					else if (existingMessage.getCondensedMessage() == condensedMessage)
					{
						// Convert message to condensed counterpart
						mMessages[i] = condensedMessage;

						if (condensedMessage.getTimeElapsed() > 2.0f)
						{
							condensedMessage.init();
						}

						condensedMessage.setTargetPosition(existingMessage.getTargetPosition());
						// The replaced message and the new one make a count of 2.
						condensedMessage.setCondensationCount(2);

						return;
					}
				}
			}

			mMessages.Add(message);

			// Dismiss oldest existing message if we run out of space
			if (mMessages.Count > MaxMessages)
			{
				// Dismissing only shortens a life, so the list can briefly exceed five; important
				// messages and ones already leaving are skipped.
				for (int i = 0; i < mMessages.Count; i++)
				{
					if (!mMessages[i].hasFlag(Message.FlagImportant))
					{
						if (mMessages[i].getTimeLeft() > 0.5f)
						{
							mMessages[i].dismiss();
							break;
						}
					}
				}
			}
		}

		public void update(float timeStep)
		{
			for(int i = mMessages.Count, j = 0; j < i; j++)
			{
				if(mMessages[j].update(timeStep))
				{
					// The loop stops after one removal because removing shifts indices; other
					// expired messages go on later calls.
					mMessages.Remove(mMessages[j]);
					break;
				}
			}
		}

		public int getMessageCount()
		{
			return mMessages.Count;
		}

		public Message getMessage(int i)
		{
			return mMessages[i];
		}

		public bool contains(Message message)
		{
			return mMessages.Contains(message);
		}
	}
}
