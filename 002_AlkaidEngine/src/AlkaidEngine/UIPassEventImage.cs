using System;
using UnityEngine;
using UnityEngine.UI;

namespace AlkaidEngine
{
    /// <summary>
    /// Lets a click through to TargetTransform: the target's button acts as usual, then OnClickAction runs.
    /// bClickAnyWhere is the guide's "any click goes on" setting; clicks here reach buttons only, so the
    /// target's button is what a click goes to either way.
    /// </summary>
    public class UIPassEventImage : MonoBehaviour
    {
        public Action OnClickAction;
        public bool bClickAnyWhere;

        private RectTransform _targetTransform;
        private Button _targetButton;

        public RectTransform TargetTransform
        {
            get => _targetTransform;
            set
            {
                _targetButton?.onClick.RemoveListener(OnTargetClick);
                _targetTransform = value;
                _targetButton = value != null ? value.GetComponent<Button>() : null;
                _targetButton?.onClick.AddListener(OnTargetClick);
            }
        }

        private void OnTargetClick()
        {
            if (gameObject.activeInHierarchy)
            {
                OnClickAction?.Invoke();
            }
        }

        private void OnDestroy()
        {
            TargetTransform = null;
        }
    }
}
