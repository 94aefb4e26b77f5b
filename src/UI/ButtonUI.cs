/*
 * Wraps a Unity Button so callers subscribe to plain C# events. Pointer clicks and an optional
 * keyboard shortcut both end in Click, which raises OnClick, while pointer down and up are
 * forwarded with their event data. Awake caches the Button and sets up the key label and icon, so
 * methods that use _button need Awake to have run first. The other methods update optional text
 * and image parts, and most of them skip a part that is left unassigned.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Button))]
    public class ButtonUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _playClickSound = true;
        /// <summary>
        /// KeyCode.None turns the keyboard shortcut off, and any other key is polled in Update.
        /// </summary>
        [SerializeField] private KeyCode _keyboardKey;
        [SerializeField] private TextMeshProUGUI _Text;
        [SerializeField] private TextMeshProUGUI _keyText;
        [SerializeField] private TextMeshProUGUI _TextDesc;
        [SerializeField] protected Image _Background;
        [SerializeField] private Image _Icon;
        [SerializeField] private Image _IconMini;
        [SerializeField] private Image _iconKey;

        public event Action OnClick;
        public event Action<PointerEventData> OnClickPointer;
        public event Action<PointerEventData> OnUpPointer;

        private Button _button;
        /// <summary>
        /// Computed once in Awake from _keyboardKey so Update can return early. It is not
        /// recomputed if the key changes later.
        /// </summary>
        private bool _keyboardKeyNotEmpty;

        private void Awake()
        {
            _button = GetComponent<Button>();
            // Clicks from the UI go through onClick, so interactable false suppresses them; the
            // keyboard path in Update checks interactable too, but not whether the button is active.
            _button.onClick.AddListener(Click);
            EnableKey();
        }

        private void Update()
        {
            if (!_keyboardKeyNotEmpty)
                return;

            if (Input.GetKeyDown(_keyboardKey) && _button.interactable)
            {
                Click();
            }
        }

        /// <summary>
        /// Shows the key icon and label when a shortcut is set, and hides the icon otherwise. Each
        /// of these parts is optional.
        /// </summary>
        private void EnableKey()
        {
            _keyboardKeyNotEmpty = _keyboardKey != KeyCode.None;
            if (_keyboardKeyNotEmpty)
            {
                SetKeyText();
                if (_iconKey != null)
                {
                    _iconKey.gameObject.SetActive(true);
                }
            }
            else if (_iconKey != null)
            {
                _iconKey.gameObject.SetActive(false);
            }
        }

        private void SetKeyText()
        {
            if (_keyText == null)
                return;

            // Escape gets a short label. Every other key shows its enum name, so Space shows
            // "Space".
            if (_keyboardKey == KeyCode.Escape)
            {
                _keyText.text = "Esc";
                return;
            }

            _keyText.text = _keyboardKey.ToString();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            OnClickPointer?.Invoke(eventData);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Relies on _button cached in Awake. Setting false blocks both UI clicks and the keyboard
        /// shortcut.
        /// </summary>
        public void SetInteractable(bool isActiv)
        {
            _button.interactable = isActiv;
        }

        private void Click()
        {
            OnClick?.Invoke();
        }

        public void SetText(string text)
        {
            if (_Text != null)
            {
                _Text.text = text;
            }
        }

        public void SetTextColor(Color color)
        {
            if (_Text != null)
            {
                _Text.color = color;
            }
        }

        public void SetDesc(string text)
        {
            if (_TextDesc != null)
            {
                _TextDesc.text = text;
            }
        }

        public void SetIconColor(Color color)
        {
            if (_Icon != null)
            {
                _Icon.color = color;
            }
        }

        public void SetIconMat(Material material)
        {
            if (_Icon != null && material != null)
            {
                _Icon.material = material;
            }
        }

        /// <summary>
        /// A null sprite also disables the icon, so no empty image is drawn, and setting a sprite
        /// turns it back on.
        /// </summary>
        public void SetIcon(Sprite sprite)
        {
            if (_Icon == null)
                return;
            _Icon.sprite = sprite;
            _Icon.enabled = sprite != null;
        }

        /// <summary>
        /// Requires _Icon to be assigned, and it changes only visibility, not the sprite.
        /// </summary>
        public void SetActiveIcon(bool active)
        {
            _Icon.enabled = active;
        }

        public void SetIconMini(Sprite sprite)
        {
            if (_IconMini == null)
                return;
            _IconMini.sprite = sprite;
            _IconMini.enabled = sprite != null;
        }

        public void SetActiveIconMini(bool active)
        {
            _IconMini.enabled = active;
        }

        /// <summary>
        /// Requires _Background to be assigned, unlike the background setters.
        /// </summary>
        public Sprite GetBackground()
        {
            return _Background.sprite;
        }

        public void SetBackground(Sprite sprite)
        {
            if (_Background != null)
            {
                _Background.sprite = sprite;
            }
        }

        public void SetBackgroundColor(Color color)
        {
            if (_Background != null)
            {
                _Background.color = color;
            }
        }
        
        /// <summary>
        /// Clears all three events so the destroyed button no longer holds references to its
        /// subscribers.
        /// </summary>
        private void OnDestroy()
        {
            OnClick = null;
            OnClickPointer = null;
            OnUpPointer = null;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnUpPointer?.Invoke(eventData);
        }
    }
}
