/*
 * Two stage kinds: the default stage and the timed event stage.
 */
using System;

[Serializable]
public enum StageType
{
    DEFAULT = 0,
    EVENT = 1,
}
