/*
 * Holds state for WorkbenchLeftUIController: two readonly settings that can be set only at
 * construction, and three label, helper and list references that can be reassigned.
 */
using ElleLia.VF.Production.Presentation;
using TMPro;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchLeftUIController
    {
        private readonly float _scrollSensitivity;
        private readonly WorkbenchLeftUISFXCollection _sfxCollection;

        private TextMeshProUGUI _nameLabel;
        private ItemsHelper _itemsHelper;
        private WorkbenchSchemesColumn _listController;
    }
}
