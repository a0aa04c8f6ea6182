// Stand-ins for Rain Maker's 2D rain (DigitalRuby.RainMaker), drawn by a renderer, and Odin
// Inspector (Sirenix.OdinInspector), whose namespace needs a type to reach another assembly.
namespace DigitalRuby.RainMaker
{
    public class RainScript2D : UnityEngine.MonoBehaviour
    {
    }
}

namespace Sirenix.OdinInspector
{
    internal class OdinInspectorNamespace
    {
    }
}
