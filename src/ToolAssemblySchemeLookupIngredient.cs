/*
 * Serialized layout entry for one ingredient slot and its connecting line. It holds authored
 * position, rotation and size values plus runtime references hidden from the inspector; LineSize
 * defaults to 100 by 85.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Production
{
    [Serializable] 
    public class ToolAssemblySchemeLookupIngredient
    {
        public string GameObjectName;
        public Vector3 SlotPosition;
        [HideInInspector] public Transform SlotReference;
        
        public Vector3 LinePosition;
        public Quaternion LineRotation;
        public Vector2 LineSize = new Vector2(100, 85);
        [HideInInspector] public RectTransform LineRenderer;
        [HideInInspector] public Transform LineReference;
    }
}
