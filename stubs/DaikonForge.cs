// Stand-in for the Daikon Forge UI controls (df*), a third-party Unity UI that no registry serves: each control
// holds what the scripts set on it; the host places it (ScreenRect) and shows it. Nothing is drawn.
using UnityEngine;

public class dfControl : MonoBehaviour
{
	public bool IsVisible = true;
	public bool IsEnabled = true;
	// Where the host places the control, in screen coordinates with y growing downward
	public Rect ScreenRect;

	public void Enable () { IsEnabled = true; }
	public void Disable () { IsEnabled = false; }
	public Rect GetScreenRect () { return ScreenRect; }
}

public class dfLabel : dfControl
{
	public string Text = "";
}

public class dfSprite : dfControl
{
	public string SpriteName = "";
	public Color Color = Color.white;
}

public class dfButton : dfControl
{
}

public class dfProgressBar : dfControl
{
	public float Value;
}

public class dfFontBase : MonoBehaviour
{
}

public class dfMouseEventArgs
{
}
