/*
 * An empty singleton class with no members of its own.
 */
namespace AreaSegmentationEditor
{
    public class AreaEditor : Singleton<AreaEditor>
    {
     
    }



}
