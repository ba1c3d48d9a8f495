/*
 * Serializable develop-only settings; none are used.
 */
using System;

[Serializable]
public struct DevelopSettings
{
}
