// Stand-in for UnityEngine.SerializeField (Unity engine): a private field is saved with its object and copied by Instantiate.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
