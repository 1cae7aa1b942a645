/*
 * Lets a .NET formatter write and read Unity Quaternion values as four floats under the keys x, y,
 * z and w; GetObjectData writes those keys and SetObjectData reads the same keys back.
 */
using UnityEngine;
using System.Runtime.Serialization;

public class QuaternionSerializationSurrogate : ISerializationSurrogate
{
    // Method called to serialize a Quaternion object
    public void GetObjectData(System.Object obj,
                              SerializationInfo info, StreamingContext context)
    {

        Quaternion quat = (Quaternion)obj;
        info.AddValue("x", quat.x);
        info.AddValue("y", quat.y);
        info.AddValue("z", quat.z);
        info.AddValue("w", quat.w);
    }

    // Method called to deserialize a Quaternion object
    public System.Object SetObjectData(System.Object obj, SerializationInfo info,
                                       StreamingContext context, ISurrogateSelector selector)
    {

        Quaternion quat = (Quaternion)obj;
        quat.x = (float)info.GetValue("x", typeof(float));
        quat.y = (float)info.GetValue("y", typeof(float));
        quat.z = (float)info.GetValue("z", typeof(float));
        quat.w = (float)info.GetValue("w", typeof(float));
        // Quaternion is a struct, so the fields were set on an unboxed copy; assigning it back to
        // obj and returning it hands the filled value to the formatter.
        obj = quat;
        return obj;
    }
}
