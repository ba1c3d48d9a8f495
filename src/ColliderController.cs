/*
 * Adds an EntityBehaviour subtype to this object and links it to the given entity.
 */
using UnityEngine;

public class ColliderController : MonoBehaviour
{
    public void AddBehaviour<T>(Entity entity) where T : EntityBehaviour
    {
        gameObject.AddComponent<T>();
        gameObject.GetComponent<T>().Entity = entity;    
    }
}
