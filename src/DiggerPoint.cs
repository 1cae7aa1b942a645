/*
 * Fills a bee's buffer to Base.maxBufferAdd and takes its resource type from its task, or uses
 * Pilca when it has no task.
 */
using UnityEngine;
public class DiggerPoint : MonoBehaviour
{
    public void Get(Bee b)
    {
        b.buffer = b.Base.maxBufferAdd;
        b.ResType = b.task != null ? b.task.type : Main.StoreType.Pilca;
    }
}
