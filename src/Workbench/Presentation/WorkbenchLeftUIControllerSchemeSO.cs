/*
 * ScriptableObject factory for the workbench left panel controller. It passes its serialized
 * scroll sensitivity and sound collection to each new controller.
 */
using System;
using AK.Wwise;
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Workbench.Presentation {
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Workbench/Workbench Left Panel Controller Scheme", fileName = "Workbench_Left_Controller_Scheme")]
    public class WorkbenchLeftUIControllerSchemeSO : PanelControllerSchemeSO {
        [SerializeField] private float _scrollSensitivity;
        [SerializeField] private WorkbenchLeftUISFXCollection _sfxCollection;

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) {
            return new WorkbenchLeftUIController(ref p_baseData, this._scrollSensitivity, this._sfxCollection);
        }
    }

    [Serializable]
    public class WorkbenchLeftUISFXCollection
    {
        public AK.Wwise.Event SchemeButtonSFX;
        public AK.Wwise.Event TabChangeButtonSFX;
        public AK.Wwise.Event SortButtonSFX;
    }
}
