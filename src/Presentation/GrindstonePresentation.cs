/*
 * Drives the grindstone screen, where a tool's damage is the sum of its modifiers for one attack
 * stat. Schemes rebuilds the list of unlocked tools. Each row shows the current damage, or the
 * damage after sharpening, using the stage's DamageBonus percentage. It selects the first
 * unsharpened row, moves sharpened rows to the end, and reports each new selection through
 * OnSchemeChanged. Render instantiates the chosen tool's model under the preview camera's first
 * child, on the UI layer, with a per-category offset. Summary fills the detail panel with current
 * and sharpened damage and durability.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable

namespace ElleLia.VF.Production.Presentation {
    internal class GrindstonePresentation {
        /// <summary>
        /// Only modifier groups filed under this stat ID count toward a tool's damage.
        /// </summary>
        private static readonly UintID _attackStatId = new(0x3001A);

        /// <summary>
        /// A null tool yields 0 damage instead of reaching the array overload.
        /// </summary>
        internal static float GetToolDamage(ToolItem p_toolItem) {
            if (p_toolItem == null) {
                return 0f;
            }

            return GetToolDamage(p_toolItem.StatModifiers);
        }

        internal static float GetToolDamage(ToolSchemeSO p_toolScheme) {
            if (p_toolScheme == null) {
                return 0f;
            }

            return GetToolDamage(p_toolScheme.StatModifiers);
        }

        /// <summary>
        /// Adds up the Value of every modifier in the first group whose StatID matches the attack
        /// stat. For example, modifiers 10 and 5 give 15. If no group matches, the result is 0.
        /// </summary>
        internal static float GetToolDamage(StatModifiersReference[] p_statModifiers) {
            float t_weaponDamage = 0f;

            foreach (StatModifiersReference t_statModifier in p_statModifiers) {
                if (t_statModifier.StatID == _attackStatId) {
                    foreach (StatisticModifier t_modifier in t_statModifier.Modifiers) {
                        t_weaponDamage += t_modifier.Value;
                    }
                    // Only the first matching group counts; any later group with the same ID is
                    // skipped.
                    break;
                }
            }

            return t_weaponDamage;
        }

        /// <summary>
        /// Owns the list of selectable tool rows and the one row that is currently highlighted.
        /// </summary>
        public class Schemes {
            private readonly UiElement _element;
            private GrindstoneUiScheme _currentScheme;

            public GrindstoneUiScheme CurrentScheme => _currentScheme;

            /// <summary>
            /// Raised only when the highlighted row actually changes, including the automatic pick
            /// made at the end of Update.
            /// </summary>
            public System.Action<GrindstoneUiScheme> OnSchemeChanged;

            public Schemes(UiElement p_element) {
                _element = p_element;
            }

            /// <summary>
            /// Destroys every existing row and builds them again, so row objects from earlier calls
            /// must not be kept. Locked items get no row.
            /// </summary>
            public void Update(List<Item> p_items, GrindstoneStageData p_grindstoneData, IWorkStationsSceneManager p_workStationsSceneManager) {
                _element.DestroyAllRuntimeElements();

                foreach (Item t_item in p_items) {
                    if (p_workStationsSceneManager.IsItemLocked(t_item.ID.GetUintID()))
                        continue;
                    
                    var t_scheme = _element.AddRuntimeElement() .GetComponent<GrindstoneUiScheme>();

                    // Each listed item is read as a ToolItem; the sharpened flag, percentage and
                    // category below come from that cast.
                    ToolItem t_toolItem = t_item as ToolItem;
                    t_scheme.ToolItem = t_toolItem;
                    t_scheme.Icon.sprite = t_item.Icon;
                    t_scheme.Name.text = t_item.Name;

                    float t_currentToolDamage = GetToolDamage(t_toolItem);
                    if (t_toolItem.IsSharpened) {
                        // A sharpened tool shows its rounded damage and its sharpened percentage,
                        // e.g. "20 (75%)". System.Math.Round rounds halves to the nearest even
                        // number, so 2.5 shows as 2.
                        t_scheme.Statistic.text = string.Format("{0} ({1}%)", System.Math.Round(t_currentToolDamage), System.Math.Round(t_toolItem.SharpenedPercentage));
                    }
                    else {
                        // The preview adds DamageBonus as a percentage: damage 20 with a bonus of
                        // 25 gives 20 * 125 / 100 = 25, shown as "20 -> 25".
                        float t_sharpenedToolDamage = t_currentToolDamage * ((100f + p_grindstoneData.DamageBonus) / 100f);
                        t_scheme.Statistic.text = string.Format("{0} -> {1}", System.Math.Round(t_currentToolDamage), System.Math.Round(t_sharpenedToolDamage));
                    }

                    t_scheme.Type.text = t_toolItem.ItemCategory.LocalizedName;
                    t_scheme.Weight.text = string.Format("{0} lb", t_item.Weight);
                    t_scheme.Value.text = string.Format("{0}", t_item.GetValue());

                    // The lambda captures this row's own t_scheme, so each button selects its own
                    // row.
                    t_scheme.Button .onClick.AddListener(()=> SchemeClickedHandler(t_scheme));
                }

                // The second pass moves sharpened rows to the end of their parent and selects only
                // the first unsharpened row it meets. If every tool is sharpened, nothing is
                // selected and no event is raised.
                bool t_canSelectFirstScheme = false;
                foreach ( RectTransform t_schemeRect in _element.RuntimeElements ) {
                    var t_scheme = t_schemeRect.GetComponent<GrindstoneUiScheme>();

                    if (t_scheme.ToolItem.IsSharpened) {
                        t_schemeRect.SetAsLastSibling();
                    }
                    else {
                        if (!t_canSelectFirstScheme) {
                            t_canSelectFirstScheme = true;
                            SchemeClickedHandler(t_scheme);
                        }
                    }
                }
            }

            private void SchemeClickedHandler(GrindstoneUiScheme p_schemeUi) {
                // Clicking the row that is already selected does nothing and raises no event.
                if (_currentScheme == p_schemeUi) {
                    return;
                }

                // the engine's check: a scheme of a list built again is destroyed
                if (_currentScheme != null) {
                    _currentScheme.Deselect();
                }
                _currentScheme = p_schemeUi;
                _currentScheme.Select();

                OnSchemeChanged?.Invoke(_currentScheme);
            }
        }

        /// <summary>
        /// Shows a 3D preview of the selected tool under the panel's camera.
        /// </summary>
        public class Render {
            private readonly UiElement _element;
            private readonly Transform _renderHolder;
            private readonly GrindstoneUiRender _renderUi;
            
            private GrindstoneUiRenderPreset _currentPreset;
            private GameObject _renderObject;
            /// <summary>
            /// Layer index looked up once by the layer name "UI".
            /// </summary>
            private static readonly int _uiLayer = LayerMask.NameToLayer("UI");

            public Render(UiElement p_element) {
                _element = p_element;

                Camera t_camera = _element.GetReference<Camera>("Camera");
                // The preview model is parented to the camera's first child, so the camera must
                // have at least one child.
                _renderHolder = t_camera.transform.GetChild(0);
                _renderUi = _element.Transform.gameObject.GetComponentInChildren<GrindstoneUiRender>();
            }

            /// <summary>
            /// Replaces the preview model with the given tool's prefab, then places it using the
            /// preset for the tool's category.
            /// </summary>
            public void Update(ToolItem p_item) {
                GameObject t_prefab = p_item.EquippableData.GetPrefab(UnityEngine.Analytics.Gender.Unknown, false);
                CreateRenderObject(t_prefab);
                // Guards against having no render object to place, as when the first prefab
                // requested is null.
                if (_renderObject == null) {
                    return;
                }

                _currentPreset = _renderUi.GetPreset(p_item.ItemCategory);
                // A category with no preset keeps the model at its holder's origin with no
                // rotation.
                if (_currentPreset == null ) {
                    _renderObject.transform.localPosition = Vector3.zero;
                    _renderObject.transform.localRotation = Quaternion.identity;
                }
                else {
                    _renderObject.transform.localPosition = _currentPreset.PositionOffset;
                    // RotationOffset holds Euler angles in degrees.
                    _renderObject.transform.localRotation = Quaternion.Euler(_currentPreset.RotationOffset);
                }
            }
            
            /// <summary>
            /// The previous model is destroyed before a new one is created, so at most one preview
            /// stays alive. A null prefab is logged and only removes the old model.
            /// </summary>
            private void CreateRenderObject(GameObject p_prefab) {
                if (_renderObject != null) {
                    GameObject.Destroy(_renderObject);
                }

                if (p_prefab == null) {
                    Debug.LogError("(Tool Assembly) Item object prefab is null.");
                    return;
                }

                _renderObject = GameObject.Instantiate(p_prefab, _renderHolder);
                _renderObject.transform.localPosition = Vector3.zero;
                _renderObject.transform.localRotation = Quaternion.identity;

                // Every transform in the copy, inactive ones included, is moved to the UI layer,
                // so the whole model shares one layer.
                ChangeRenderObjectLayer(_uiLayer);

                _renderObject.SetActive(true);
            }

            private void ChangeRenderObjectLayer(int p_layer) {
                Transform[] t_transforms = _renderObject.GetComponentsInChildren<Transform>(true);

                foreach ( Transform t_transform in t_transforms ) {
                    t_transform.gameObject.layer = p_layer;
                }
            }
        }
        
        /// <summary>
        /// Fills the detail panel for the selected tool. Its widgets are found by reference name
        /// once, in the constructor.
        /// </summary>
        public class Summary {
            private readonly UiElement _element;

            private readonly Image _icon;
            private readonly TextMeshProUGUI _header;
            private readonly TextMeshProUGUI _description;
            private readonly TextMeshProUGUI _damage;
            private readonly TextMeshProUGUI _damageModifier;
            private readonly TextMeshProUGUI _durability;
            private readonly TextMeshProUGUI _durabilityModifier;
            private readonly TextMeshProUGUI _weight;
            private readonly TextMeshProUGUI _value;

            public Summary(UiElement p_element) {
                _element = p_element;

                _icon = _element.GetReference<Image>("Icon");
                _header = _element.GetReference<TextMeshProUGUI>("Header");
                _description = _element.GetReference<TextMeshProUGUI>("Description");
                _damage = _element.GetReference<TextMeshProUGUI>("Damage");
                _damageModifier = _element.GetReference<TextMeshProUGUI>("Damage_Modifier");
                _durability = _element.GetReference<TextMeshProUGUI>("Durability");
                _durabilityModifier = _element.GetReference<TextMeshProUGUI>("Durability_Modifier");
                _weight = _element.GetReference<TextMeshProUGUI>("Weight");
                _value = _element.GetReference<TextMeshProUGUI>("Value");
            }

            public void Update(ToolItem p_toolItem, GrindstoneStageData p_grindstoneData) {
                _icon.sprite = p_toolItem.Icon;
                _header.text = p_toolItem.Name;
                _description.text = p_toolItem.Description;

                float t_toolDamage = GetToolDamage(p_toolItem);
                ushort t_toolDurability = p_toolItem.MaxDurability;
                
                // An already sharpened tool shows its plain values with "(+0)" modifiers.
                if (p_toolItem.IsSharpened) {
                    _damage.text = $"{System.Math.Round(t_toolDamage)}";
                    _damageModifier.text = "(+0)";
                    _durability.text = $"{System.Math.Round((float)t_toolDurability)}";
                    _durabilityModifier.text = "(+0)";
                }
                else {
                    // Damage 20 with DamageBonus 25 becomes 25, shown as "20 -> 25" with "(+5)".
                    float t_sharpenedToolDamage = t_toolDamage * ((100f + p_grindstoneData.DamageBonus) / 100f);
                    float t_damageModifier = t_sharpenedToolDamage - t_toolDamage;
                    _damage.text = $"{System.Math.Round(t_toolDamage)} -> {System.Math.Round(t_sharpenedToolDamage)}";
                    _damageModifier.text = $"(+{System.Math.Round(t_damageModifier)})";

                    // Durability uses DurabilityBonus the same way: a MaxDurability of 100 with a
                    // bonus of 10 becomes 110, shown as "100 -> 110" with "(+10)".
                    float t_sharpenedToolDurability = t_toolDurability * ((100f + p_grindstoneData.DurabilityBonus) / 100f);
                    float t_durabilityModifier = t_sharpenedToolDurability - t_toolDurability;
                    _durability.text = $"{System.Math.Round((float)t_toolDurability)} -> {System.Math.Round(t_sharpenedToolDurability)}";
                    _durabilityModifier.text = $"(+{System.Math.Round(t_durabilityModifier)})";
                }

                _weight.text = $"{p_toolItem.Weight}";
                _value.text = $"{p_toolItem.GetValue()}";
            }
        }
    }
}
