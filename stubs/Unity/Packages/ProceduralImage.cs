// Stand-in for the ProceduralImage package (UnityEngine.UI.ProceduralImage): an Image whose rounded shape is not drawn.
namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
    }
}
