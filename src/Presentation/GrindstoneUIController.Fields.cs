/*
 * Holds the state of the grindstone panel controller. The input and work-station scene managers
 * are readonly and so are fixed at construction. The view parts and the user and stage managers
 * can be assigned after it.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class GrindstoneUIController
    {
        private readonly IInputSceneManager _inputSceneManager;
        private readonly IWorkStationsSceneManager _workStationsSceneManager;

        private GrindstonePresentation.Schemes _schemes;
        private GrindstonePresentation.Render _render;
        private GrindstonePresentation.Summary _summary;
        private Button _upgradeButton;

        private IWorkStationUserObjectManager _workStationUserManager;
        private GrindstoneStageManager _grindstoneManager;
    }
}
