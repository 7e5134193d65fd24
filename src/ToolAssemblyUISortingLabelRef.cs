/*
 * Inspector-wired references for one tool assembly sorting header: its button, an arrow transform
 * and the sort type the header stands for.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production {
    public class ToolAssemblyUISortingLabelRef : MonoBehaviour {
        [SerializeField] private Button _button;
        [SerializeField] private Transform _arrow;
        [SerializeField] private ToolAssemblySortingType _sorting;

        public Button Button => _button;
        public Transform Arrow => _arrow;
        public ToolAssemblySortingType Sorting => _sorting;
    }
}
