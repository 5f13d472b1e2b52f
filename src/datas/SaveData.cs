/*
 * Declares an empty serializable class with no fields.
 */
using UnityEngine;
using System;

namespace datas
{
    [Serializable]
    public class SaveData
    {
    }
}
