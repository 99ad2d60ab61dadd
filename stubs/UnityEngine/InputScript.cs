// Stand-in extra for the engine's input devices (not engine API): a script of input played into Input and
// Event, one frame at a time (ApplyFrame before each EngineLoop.Frame). One command a line; coordinates are
// screen pixels from the top-left, as in the GUI:
//   wait N | wait "text" | move X Y | down X Y [B] | up X Y [B] | click X Y [B] | click "text" | drag X1 Y1 X2 Y2 [B]
//   key K | keydown K | keyup K | type TEXT | type "TEXT" | scroll N | screen | # comment
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class InputScript
	{
		// Frames that `wait "text"` and `click "text"` wait for the text to show before failing.
		public const int TextWaitLimit = 900;

		readonly string[] mLines;
		int mNext, mWait, mTries;
		readonly Queue<Action> mQueued = new Queue<Action>();

		public TextWriter Output = Console.Out;

		public InputScript(string text) { mLines = (text ?? "").Split('\n'); }

		public static InputScript FromFile(string path) => new InputScript(File.ReadAllText(path));

		// True once only blank lines and comments are left and no command still has frames to run.
		public bool IsFinished => mQueued.Count == 0 && mWait == 0 && mLines.Skip(mNext).All(l => l.Trim().Length == 0 || l.Trim()[0] == '#');

		// Sets this frame's input: runs the lines up to the next one that takes a frame.
		public void ApplyFrame()
		{
			Input.beginFrame();
			while (true)
			{
				if (mWait > 0)
				{
					mWait--;
					return;
				}
				if (mQueued.Count > 0)
				{
					mQueued.Dequeue()();
					return;
				}
				if (mNext >= mLines.Length || !run(mLines[mNext].Trim())) return;
				mNext++;
			}
		}

		// Prints the last complete text screen.
		public void PrintScreen()
		{
			string screen = TextScreen.Print();
			Output.WriteLine("--- screen (frame " + Time.frameCount + ") ---");
			Output.Write(screen);
		}

		// False while a line waits for its text to show (the frame passes with no new input).
		bool run(string line)
		{
			if (line.Length == 0 || line[0] == '#') return true;
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string text = rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"' ? rest.Substring(1, rest.Length - 2) : null;
			switch (command)
			{
				case "wait":
					if (text != null) return find(text) != null;
					mWait = (int)numbers(rest, 1, 1)[0];
					break;
				case "move":
					float[] m = numbers(rest, 2, 2);
					mQueued.Enqueue(() => Input.moveMouse(m[0], m[1]));
					break;
				case "down":
				case "up":
					float[] p = numbers(rest, 2, 3);
					// A player's mouse is there the frame before it is pressed
					if (command == "down") mQueued.Enqueue(() => Input.moveMouse(p[0], p[1]));
					mQueued.Enqueue(() => press(p[0], p[1], button(p, 2), command == "down"));
					break;
				case "click":
					if (text != null)
					{
						TextScreen.Item item = find(text);
						if (item == null) return false;
						p = new[] { item.Rect.x + item.Rect.width * 0.5f, item.Rect.y + item.Rect.height * 0.5f };
					}
					else p = numbers(rest, 2, 3);
					mQueued.Enqueue(() => Input.moveMouse(p[0], p[1]));
					mQueued.Enqueue(() => press(p[0], p[1], button(p, 2), true));
					mQueued.Enqueue(() => press(p[0], p[1], button(p, 2), false));
					break;
				case "drag":
					float[] d = numbers(rest, 4, 5);
					mQueued.Enqueue(() => press(d[0], d[1], button(d, 4), true));
					mQueued.Enqueue(() => Input.moveMouse(d[2], d[3]));
					mQueued.Enqueue(() => press(d[2], d[3], button(d, 4), false));
					break;
				case "key":
				case "keydown":
				case "keyup":
					KeyCode key = keyCode(rest);
					if (command != "keyup") mQueued.Enqueue(() => Input.setKey(key, true));
					if (command != "keydown") mQueued.Enqueue(() => Input.setKey(key, false));
					break;
				case "type":
					mQueued.Enqueue(() => Input.typeText(text ?? rest));
					break;
				case "scroll":
					float n = numbers(rest, 1, 1)[0];
					mQueued.Enqueue(() => Input.scroll(n));
					break;
				case "screen":
					PrintScreen();
					break;
				default:
					throw error("unknown command '" + command + "'");
			}
			return true;
		}

		static void press(float x, float y, int button, bool down)
		{
			Input.moveMouse(x, y);
			Input.setButton(button, down);
		}

		int button(float[] args, int index)
		{
			int b = args.Length > index ? (int)args[index] : 0;
			if (b < 0 || b > 2) throw error("mouse button must be 0, 1 or 2");
			return b;
		}

		TextScreen.Item find(string text)
		{
			TextScreen.Item item = TextScreen.Find(text);
			if (item != null) mTries = 0;
			else if (++mTries > TextWaitLimit) throw error("no enabled control with text \"" + text + "\" within " + TextWaitLimit + " frames");
			return item;
		}

		float[] numbers(string args, int min, int max)
		{
			string[] parts = args.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			float[] result = new float[parts.Length];
			bool ok = result.Length >= min && result.Length <= max;
			for (int i = 0; i < parts.Length; i++)
				ok &= float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
			if (!ok) throw error("expected " + min + (max > min ? "-" + max : "") + " numbers");
			return result;
		}

		KeyCode keyCode(string name)
		{
			if (name.Length == 0 || char.IsDigit(name[0]) || !Enum.TryParse(name, true, out KeyCode key) || !Enum.IsDefined(key))
				throw error("unknown key '" + name + "'");
			return key;
		}

		FormatException error(string message) => new FormatException("input script line " + (mNext + 1) + ": " + message);
	}
}
