/*
 * Serializable Facebook settings: whether the service logs its calls.
 */
using System;

[Serializable]
public struct FacebookSettings
{
    public bool Logging;
}
