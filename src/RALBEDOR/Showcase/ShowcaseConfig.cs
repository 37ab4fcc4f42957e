/*
 * ScriptableObject asset storing an image path and a featured-icon flag, serialized but hidden in
 * the Inspector.
 */
using UnityEngine;

namespace RALBEDOR.Showcase
{
    [System.Serializable]
    public class ShowcaseConfig : ScriptableObject
    {
        [SerializeField]
        [HideInInspector]
        public string imagePath = "/dashboard/images";

        [SerializeField]
        [HideInInspector]
        public bool useFeaturedIcon = true;
    }
}
