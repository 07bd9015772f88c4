/*
 * Base for the fish skeleton bones. It caches its own Transform and, on first read, looks for an
 * FEBone on the direct parent so subclasses avoid repeated component lookups.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBone : MonoBehaviour
    {
        private Transform _myTransform;
        protected FEBone _parent;

        public Transform myTransform
        {
            get
            {
                if (_myTransform == null)
                {
                    _myTransform = transform;
                }
                return _myTransform;
            }
        }

        public FEBone parent
        {
            get
            {
                // A failed lookup is not remembered, so when the parent has no FEBone the search
                // runs again on every read.
                if (_parent == null && myTransform.parent != null)
                {
                    _parent = myTransform.parent.GetComponent<FEBone>();
                }
                return _parent;
            }
        }
    }
}
