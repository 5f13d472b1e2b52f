/*
 * Inspector-assigned child objects and sprite renderers for one block view, with no behavior.
 */
using UnityEngine;

namespace references
{
    public class BlockReferences : MonoBehaviour
    {
        public GameObject outerRect;
        public GameObject health;
        public SpriteRenderer outerRectRenderer;
        public SpriteRenderer insideRectRenderer;
        public SpriteRenderer flashRenderer;
    }
}
