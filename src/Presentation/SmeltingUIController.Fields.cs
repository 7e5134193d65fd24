/*
 * Holds the state of the smelting panel controller. The usings sit inside the namespace, so names
 * such as Data, DateTime.Logic and Settlement.Logic are looked up in the enclosing namespaces,
 * innermost first. The scene services are readonly, while the column controllers, labels, sorting
 * state and stage manager can be assigned after construction.
 */
namespace ElleLia.VF.Production.Presentation
{
    using Core.Input.Logic;
    using Core.UI.Data;
    using Data;
    using DateTime.Logic;
    using Settlement.Logic;
    using UI.Presentation;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class SmeltingUIController
    {
        /// <summary>
        /// Pairs one sorting type with the button that picks it and the arrow shown beside it.
        /// </summary>
        private struct SortingLabel
        {
            public SmelterMaterialSortingType SortingType;
            public Button Button;
            public Transform Arrow;
        }

        private readonly IInputSceneManager _inputSceneManager;
        private readonly IDateTimeSceneManager _dateTimeSceneManager;
        private readonly SmeltingUISFXCollection _sfxCollection;
        private readonly Camera _currentCamera;

        private IWorkStationsSceneManager _workStationsSceneManager;
        private IWorkStationUserObjectManager _workStationUserManager;
        private ItemsHelper _itemsHelper;

        private SmeltingPresentation.SchemesColumn _schemesColumnController;
        private SmeltingPresentation.SummaryColumn _summaryColumnController;
        private SmeltingPresentation.FuelSelector _fuelSelectorController;
        private SmeltingPresentation.CancelMessageBox _cancelMessageController;
        private UiElement _itemInfo;
        private HUDPanelController _hudController;

        private SortingLabel[] _labels;
        private SmelterMaterialSortingType _currentSortingType;
        /// <summary>
        /// Together with _currentSortingType, this is the sorting state that the labels reflect.
        /// </summary>
        private bool _ascendingSorting;

        /// <summary>
        /// Logic is resolved the same way as the usings, so it names the nearest enclosing
        /// namespace that has a Logic part.
        /// </summary>
        private Logic.SmeltingStageManager _smeltingManager;
    }
}
