/*
 * Serializable pairing of a distance limit, maxDis, with a colour.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable] public class LineColor
    {
        public float maxDis;  //小于maxDis
        public Color color;
    }
}
