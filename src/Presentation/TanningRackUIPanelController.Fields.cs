/*
 * Holds the state of the tanning rack panel controller. Input, audio, sounds, camera and the queue
 * button list are readonly and fixed at construction. The managers, view parts, stage manager and
 * progress tween are plain fields that can be set after it.
 */
using System.Collections.Generic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public sealed partial class TanningRackUIPanelController
    {
        private readonly IInputSceneManager _inputSceneManager;
        private readonly List<TanningQueueButton> _queuedTasks;
        private readonly ISceneAudioManager _audioManager;
        private readonly TanningRackUIPanelSFXCollection _sfxCollection;
        private readonly Camera _currentCamera;

        private IWorkStationUserObjectManager _workStationUserManager;
        private IMovementPlayerManager _playerMovementManager;
        private HUDPanelController _hudController;

        private Button _craftButton;
        private Image _progressImage;
        /// <summary>
        /// Each of these canvas groups sets the alpha and interactivity of its whole subtree, so
        /// each section can be faded or hidden apart from the others.
        /// </summary>
        private CanvasGroup _backgroundElement;
        private CanvasGroup _leftPanelElement;
        private CanvasGroup _summaryElement;
        private CanvasGroup _progressElement;

        private TanningRackStageManager _tanningRackManager;
        /// <summary>
        /// A handle to the progress image's tween is kept so that it can later be checked or
        /// killed.
        /// </summary>
        private Tween _progressTween;
    }
}
