using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.UI.Data;

namespace ElleLia.Core.UI.Logic
{
    public interface IUiSceneManager
    {
        T GetPanel<T>(string p_name = "") where T : PanelController;
    }

    /// <summary>
    /// Holds the panels of the scene. Each view's scheme creates its controller when this manager is
    /// constructed (so the scene managers the controllers fetch must be in the container before it),
    /// sub-panels after their parent; OnStart runs when the scene initializes, OnUpdate every frame.
    /// </summary>
    public class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager, IInitializeElement, ITickElement, IDisposeElement
    {
        private readonly List<PanelController> _panels = new List<PanelController>();

        public UiSceneManager(ISceneContainer p_container, IEnumerable<PanelReferences> p_views) : base(p_container)
        {
            foreach (var view in p_views)
            {
                CreatePanel(view, null);
            }
        }

        // p_name is the name of the panel's view; empty takes the first panel of the type.
        public T GetPanel<T>(string p_name = "") where T : PanelController
        {
            foreach (var panel in _panels)
            {
                if (panel is T found && (string.IsNullOrEmpty(p_name) || panel.PanelReferences.name == p_name))
                {
                    return found;
                }
            }

            return null;
        }

        public void InitializeElement()
        {
            foreach (var panel in _panels)
            {
                panel.OnStart();
            }
        }

        public void TickElement()
        {
            foreach (var panel in _panels)
            {
                panel.OnUpdate();
            }
        }

        public void DisposeElement()
        {
            foreach (var panel in _panels)
            {
                panel.OnDispose();
            }
        }

        private PanelController CreatePanel(PanelReferences p_view, PanelController p_parent)
        {
            var baseData = new PanelControllerBaseData
            {
                SceneContainer = Container,
                PanelReferences = p_view,
                ParentPanel = p_parent
            };
            PanelController panel = p_view.Scheme.CreatePanelController(ref baseData);
            _panels.Add(panel);

            foreach (var subView in p_view.SubPanels)
            {
                panel.AddSubPanel(subView.name, CreatePanel(subView, panel));
            }

            return panel;
        }
    }
}
