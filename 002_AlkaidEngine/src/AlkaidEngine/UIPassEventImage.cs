using System;
using UnityEngine;
using UnityEngine.UI;

namespace AlkaidEngine
{
    /// <summary>
    /// Lets a click through to TargetTransform: the button on or inside the target acts as usual, then OnClickAction
    /// runs.
    /// bClickAnyWhere is the guide's "any click goes on" setting; clicks here reach buttons only, so the
    /// target's button is what a click goes to either way.
    /// </summary>
    public class UIPassEventImage : MonoBehaviour
    {
        public Action OnClickAction;
        public bool bClickAnyWhere;

        private RectTransform _targetTransform;
        private Button _targetButton;
        private Toggle _targetToggle;

        public RectTransform TargetTransform
        {
            get => _targetTransform;
            set
            {
                _targetButton?.onClick.RemoveListener(OnTargetClick);
                _targetTransform = value;
                _targetButton = value != null ? value.gameObject.GetComponentInChildren<Button>() : null;
                _targetButton?.onClick.AddListener(OnTargetClick);
                // A toggle's background graphic (its child) takes the click for the toggle.
                _targetToggle?.onValueChanged.RemoveListener(OnTargetToggle);
                _targetToggle = value != null && value.parent != null ? value.parent.GetComponent<Toggle>() : null;
                _targetToggle?.onValueChanged.AddListener(OnTargetToggle);
            }
        }

        private void OnTargetClick()
        {
            if (gameObject.activeInHierarchy)
            {
                OnClickAction?.Invoke();
            }
        }

        private void OnTargetToggle(bool isOn)
        {
            OnTargetClick();
        }

        private void OnDestroy()
        {
            TargetTransform = null;
        }
    }
}
