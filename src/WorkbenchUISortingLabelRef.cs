/*
 * Inspector-wired references for one workbench sorting header: its button, an arrow transform and
 * the workbench sort type it stands for.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production {
    public class WorkbenchUISortingLabelRef : MonoBehaviour {
        [SerializeField] private Button _button;
        [SerializeField] private Transform _arrow;
        [SerializeField] private WorkbenchSortingType _sorting;
        
        public Button Button => _button;
        public Transform Arrow => _arrow;
        public WorkbenchSortingType Sorting => _sorting;
    }
}
