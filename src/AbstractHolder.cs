/*
 * Base Unity component declaring how a holder initializes, stores and returns IIdentifiable data.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class AbstractHolder : MonoBehaviour
{
    public abstract void InitializeHolder();
    public abstract void AddDataToHold<T>(T data) where T : IIdentifiable;
    public abstract List<T> GetAll<T>() where T : IIdentifiable;
}
