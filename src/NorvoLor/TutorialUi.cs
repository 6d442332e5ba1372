/*
 * Moves a UI element out of its own hierarchy into elementContainer, whose visibility EnableFade
 * and DisableFade toggle, and later puts it back. An invisible dummy takes the element's place so
 * the original layout keeps its slot. Update copies the dummy's size and position onto the element
 * each frame, so the element stays where it would have been. Only one element is tracked at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorvoLor
{
    public class TutorialUi : MonoBehaviour
    {
        /// <summary>
        /// Everything needed to put a borrowed element back, plus the placeholder left in its
        /// place.
        /// </summary>
        private class BorrowedElementData
        {
            public RectTransform element;
            public RectTransform dummy;
            public Transform parent;
            public Vector3 localPosition;
            public Vector3 position;
            public int siblingIndex;
        }

        public MessagePanelController messagePanel;

        [SerializeField] private RectTransform elementContainer;
        private BorrowedElementData borrowedElementData = null;

        //only for test
        [SerializeField] private RectTransform borrowElementTest;

        [ContextMenu("TestBorrow")]
        private void TestBorrow()
        {
            BorrowElement(borrowElementTest);
        }

        public void BorrowElement(RectTransform element)
        {
            // Borrowing again before ReturnElement replaces this record, so the earlier element
            // and dummy are no longer tracked.
            borrowedElementData = new BorrowedElementData()
            {
                element = element,
                parent = element.parent,
                localPosition = element.localPosition,
                position = element.position,
                siblingIndex = element.GetSiblingIndex()
            };

            GameObject dummyGo = new GameObject("Dummy element");
            dummyGo.transform.SetParent(element.parent);
            RectTransform dummyRect = dummyGo.AddComponent<RectTransform>();
            borrowedElementData.dummy = dummyRect;
            // Anchors, pivot, size and sibling index are copied so the dummy sits exactly where
            // the element did.
            dummyRect.localScale = element.localScale;
            dummyRect.anchorMin = element.anchorMin;
            dummyRect.anchorMax = element.anchorMax;
            dummyRect.pivot = element.pivot;
            dummyRect.anchoredPosition = element.anchoredPosition;
            dummyRect.sizeDelta = element.sizeDelta;

            dummyRect.SetSiblingIndex(borrowedElementData.siblingIndex);

            // Layout settings are copied too, because a layout group sizes its children by them.
            if (element.GetComponent<LayoutElement>() != null)
            {
                var sourceLayoutElement = element.GetComponent<LayoutElement>();
                var layoutElement = dummyGo.AddComponent<LayoutElement>();
                layoutElement.ignoreLayout = sourceLayoutElement.ignoreLayout;
                layoutElement.flexibleHeight = sourceLayoutElement.flexibleHeight;
                layoutElement.flexibleWidth = sourceLayoutElement.flexibleWidth;
                layoutElement.layoutPriority = sourceLayoutElement.layoutPriority;
                layoutElement.minHeight = sourceLayoutElement.minHeight;
                layoutElement.minWidth = sourceLayoutElement.minWidth;
                layoutElement.preferredHeight = sourceLayoutElement.preferredHeight;
                layoutElement.preferredWidth = sourceLayoutElement.preferredWidth;
            }

            element.SetParent(elementContainer);
            element.sizeDelta = dummyRect.sizeDelta;
            // Taken once here; if layout later moves the dummy, Update follows it.
            element.position = dummyRect.position;
        }


        private void Update()
        {
            // Nothing to follow when no element is borrowed or the dummy has been destroyed.
            if (borrowedElementData == null || borrowedElementData.dummy == null)
            {
                return;
            }

            var element = borrowedElementData.element;
            var dummy = borrowedElementData.dummy;

            element.sizeDelta = dummy.sizeDelta;
            element.position = dummy.position;
        }

        public void ReturnElement()
        {
            if (borrowedElementData == null)
            {
                return;
            }

            // If the original parent no longer exists, the element is destroyed and the record is
            // kept.
            if (borrowedElementData.parent == null)
            {
                if (borrowedElementData.element != null)
                {
                    Destroy(borrowedElementData.element.gameObject);
                }
                return;
            }

            var element = borrowedElementData.element;
            element.SetParent(borrowedElementData.parent);
            // SetParent keeps the world position, so localPosition is restored afterwards to
            // return the element to its recorded spot.
            element.localPosition = borrowedElementData.localPosition;
            element.SetSiblingIndex(borrowedElementData.siblingIndex);
            Destroy(borrowedElementData.dummy.gameObject);

            borrowedElementData = null;
        }

        public void EnableFade()
        {
            elementContainer.gameObject.SetActive(true);
        }
        
        public void DisableFade()
        {
            elementContainer.gameObject.SetActive(false);
        }
    }
}
