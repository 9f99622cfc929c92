/*
 * Overwrites the sibling UIAnchor's relative or pixel offset with the configured X and Y each time
 * this component is enabled. Depending on _targetDevices it applies for all devices, only when
 * DeviceInfo.IsIphoneX is true, or not at all. The default, None, leaves the anchor unchanged.
 */
using System;
using UnityEngine;

namespace _UI
{
    [RequireComponent(typeof(UIAnchor))]
    public class UIAnchorModifier : MonoBehaviour
    {
        public enum OffsetMode
        {
            Relative,
            Pixel
        }

        [SerializeField]
        private OffsetMode _offsetMode;
        [SerializeField]
        private float _newOffsetX;
        [SerializeField]
        private float _newOffsetY;

        private UIAnchor _anchor;

        [SerializeField]
        private DeviceCategory _targetDevices = DeviceCategory.None;

        private void OnEnable()
        {
            // RequireComponent makes sure a UIAnchor is on the same object.
            _anchor = GetComponent<UIAnchor>();

            // This runs on every enable, and each run replaces the anchor's offset rather than
            // adding to it.
            switch (_offsetMode)
            {
                case OffsetMode.Relative:
                    AdjustRelativeOffset();
                    break;

                case OffsetMode.Pixel:
                    AdjustPixelOffset();
                    break;
            }
        }

        private void AdjustRelativeOffset()
        {
            switch (_targetDevices)
            {
                case DeviceCategory.All:
                    _anchor.relativeOffset = new Vector2(_newOffsetX, _newOffsetY);
                    break;

                case DeviceCategory.iPhoneX:
                    if (DeviceInfo.IsIphoneX) _anchor.relativeOffset = new Vector2(_newOffsetX, _newOffsetY);
                    break;

                case DeviceCategory.None:
                    break;

                default:
                    // Any DeviceCategory value other than All, iPhoneX and None throws here,
                    // during OnEnable.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void AdjustPixelOffset()
        {
            switch (_targetDevices)
            {
                case DeviceCategory.All:
                    _anchor.pixelOffset = new Vector2(_newOffsetX, _newOffsetY);
                    break;

                case DeviceCategory.iPhoneX:
                    if (DeviceInfo.IsIphoneX) _anchor.pixelOffset = new Vector2(_newOffsetX, _newOffsetY);
                    break;

                case DeviceCategory.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
