/*
 * Pouring stage that adds no behaviour of its own. Its constructor passes everything to
 * PouringStageManager, giving the station a distinct stage type that the simple smelting stage
 * looks up.
 */
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.VFX;
using ElleLia.VF.Settlement.Data;
using ElleLia.Core.Architecture.Data;
namespace ElleLia.VF.Production.Logic
{
    public class SimplePouringStageManager : PouringStageManager
    {
        public SimplePouringStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, VisualEffect p_vfx, WorkStationStageData p_stageData) : base(p_container, p_config, p_vfx, p_stageData)
        {
        }
    }
}
