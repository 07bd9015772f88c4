/*
 * Holds the data of one spine segment: its distance from the root and the finAngle that fin bones
 * read.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneSpine : FEBone
    {
        public float distFromRoot;
        public float finAngle;
    }
}
