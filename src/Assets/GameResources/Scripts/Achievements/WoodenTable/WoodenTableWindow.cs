/*
 * Shows one entry of a looping gallery: a sprite from Images, plus a title and text whose
 * localization keys are built from the current index. Show sets the index and activates the
 * object, and the refresh then runs either directly or through OnEnable. GoToNextImage and
 * GoToPrevImage step the index and wrap it around both ends of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Achievs {
    public class WoodenTableWindow : MonoBehaviour {
        public Image ImageView;
        public LocalizedText TitleView;
        public LocalizedText TextView;
        public List<Sprite> Images;

        private int _currSpriteIndex;
        private readonly string baseKey = "biography";

        private void OnEnable() {
            UpdateInfo(_currSpriteIndex);
        }

        public void Show(int index=0) {
            _currSpriteIndex = index;
            // Activating an object that is already active does not raise OnEnable, so it refreshes
            // here. When the object is inactive, SetActive below raises OnEnable, which does the
            // refresh.
            if (gameObject.activeInHierarchy) UpdateInfo(_currSpriteIndex);
            gameObject.SetActive(true);
        }

        public void GoToNextImage() {
            // With 3 images, index 2 goes to 3, which is greater than 2, so it wraps back to 0.
            if(++_currSpriteIndex > Images.Count - 1) {
                _currSpriteIndex = 0;
            }
            UpdateInfo(_currSpriteIndex);
        }

        public void GoToPrevImage() {
            if (--_currSpriteIndex < 0) {
                _currSpriteIndex = Images.Count - 1;
            }
            UpdateInfo(_currSpriteIndex);
        }

        private void UpdateInfo(int index) {
            // With an empty list the views are left unchanged, so they are never indexed.
            if (Images.Count <= 0) return;

            ImageView.sprite = Images[index];
            // The index is padded to two digits, so index 3 gives "biography03_title" and
            // "biography03_text".
            string key = baseKey + index.ToString("00") + "_title";
            TitleView.SetKey(key);

            key = baseKey + index.ToString("00") + "_text";
            TextView.SetKey(key);
            Debug.Log(key);
        }
    }
}
