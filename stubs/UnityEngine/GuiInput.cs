// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI records, input and the screen.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public struct Touch
	{
		internal Vector2 pos;
		internal TouchPhase ph;

		public Vector2 position
		{
			get { return pos; }
		}

		public TouchPhase phase
		{
			get { return ph; }
		}
	}

	public sealed class Screen
	{
		public static int width
		{
			get { return 800; }
		}

		public static int height
		{
			get { return 480; }
		}
	}

	// What EngineLoop fed for this frame.
	public sealed class Input
	{
		public static int touchCount
		{
			get { return EngineLoop.touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])EngineLoop.touches.Clone(); }
		}

		// Screen coordinates: origin bottom left.
		public static Vector3 mousePosition
		{
			get { return EngineLoop.mousePosition; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return EngineLoop.keys.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && EngineLoop.mouseDown;
		}
	}

	// Each call is recorded for EngineLoop.Drawn; a click of this frame inside a button's rect makes it return true.
	public class GUI
	{
		static void Draw(string kind, Rect position, string text)
		{
			EngineLoop.drawing.Add(new GuiElement { Kind = kind, Rect = position, Text = text });
		}

		public static bool Button(Rect position, string text)
		{
			Draw("Button", position, text);
			if (EngineLoop.click.HasValue && position.Contains(EngineLoop.click.Value))
			{
				EngineLoop.click = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, string text)
		{
			Draw("Label", position, text);
		}

		public static string TextArea(Rect position, string text)
		{
			Draw("TextArea", position, text);
			return text;
		}

		public static void Box(Rect position, string text)
		{
			Draw("Box", position, text);
		}

		public static void Box(Rect position, Texture image)
		{
			Draw("Box", position, image is null ? "" : image.name);
		}
	}
}
