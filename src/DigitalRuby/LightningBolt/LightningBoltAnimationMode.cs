/*
 * Enumerates four lightning bolt animation modes; a default-initialized value is None.
 */
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public enum LightningBoltAnimationMode
    {
        None,
        Random,
        Loop,
        PingPong
    }
}
