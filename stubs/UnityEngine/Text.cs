// A plain stand-in for the Unity engine's UI text, not the engine.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
    public Material material = new Material();
}
