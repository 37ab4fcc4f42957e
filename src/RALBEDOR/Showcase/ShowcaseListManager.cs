/*
 * Builds a showcase box for every item held by the ShowcaseDownloader object when the list is
 * enabled and destroys them when it is disabled. Boxes call back into CloseAllBoxes so the others
 * close when one opens, and Escape first shrinks any open boxes and hides the list only when none
 * were open.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALBEDOR.Showcase
{
    public class ShowcaseListManager : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private GameObject showcaseBoxPrefab;
        [SerializeField]
        private Transform listTransform;

        private List<ShowcaseBox> boxes;

        [SerializeField]
        public float boxExpansionTime = 0.5f;
        #endregion

        #region Events
        void OnEnable()
        {
            // Relies on a scene object named exactly ShowcaseDownloader, which keeps itself alive
            // across scene loads.
            ShowcaseDownloader downloader = GameObject.Find("ShowcaseDownloader")
                .GetComponent<ShowcaseDownloader>();

            SpawnBoxes(downloader.showcaseItems);
        }

        void OnDisable()
        {
            DestroyBoxes();
        }
        #endregion

        #region Methods
        void SpawnBoxes(List<ShowcaseItem> list)
        {
            if (boxes != null && boxes.Count > 0)
                DestroyBoxes();

            boxes = new List<ShowcaseBox>();
            boxes.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                GameObject box = Instantiate(showcaseBoxPrefab);
                box.transform.SetParent(listTransform);
                // SetParent keeps the world transform by default, which alters local scale under a
                // scaled parent; resetting restores the prefab size.
                box.transform.localScale = Vector3.one;                
                box.GetComponent<ShowcaseBox>().parentManager = this;
                box.GetComponent<ShowcaseBox>().showcaseItem = list[i];
                boxes.Add(box.GetComponent<ShowcaseBox>());                
            }
        }

        void DestroyBoxes()
        {
            if (boxes != null)
            {
                for (int i = 0; i < boxes.Count; i++)
                {
                    Destroy(boxes[i].gameObject);
                }
                boxes.Clear();
            }
        }

        /// <summary>
        /// ShrinkBox ignores boxes that are not expanding or expanded, so only open boxes react.
        /// </summary>
        public void CloseAllBoxes()
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].ShrinkBox();
            }
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                bool boxesOpen = false;
                for (int i = 0; i < boxes.Count; i++)
                {
                    if (boxes[i].boxState == BoxStates.Expanded 
                        || boxes[i].boxState == BoxStates.Expanding)
                    {
                        boxes[i].ShrinkBox();
                        boxesOpen = true;
                    }
                }

                if (!boxesOpen)
                {
                    // Deactivating runs OnDisable, which destroys all boxes; they are rebuilt on
                    // the next enable.
                    gameObject.SetActive(false);
                }
            }
        }
        #endregion
    }
}
