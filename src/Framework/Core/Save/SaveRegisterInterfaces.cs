using System;
using ElleLia.Core.Save.Data;

namespace ElleLia.Core.Save.Logic
{
    /// <summary>
    /// Written by a manager when it is saved. Values are kept by index; the in-order SetValue writes at the
    /// index after the last one written. Runtime registers are child registers saved after their owner.
    /// </summary>
    public interface ISaveRegisterController
    {
        void SetValue<T>(uint p_index, T p_value, bool p_isOptional = false);
        void SetValue<T>(int p_index, T p_value, bool p_isOptional = false);
        void SetValue<T>(T p_value);

        Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition);
        Guid CreateRuntimeRegister(string p_registerID);
        void SubscribeRuntimeRegisterSaveCallback(Guid p_registerGuid, Action<ISaveRegisterController> p_callback);
        void RemoveAllRuntimeElements();
    }

    /// <summary>
    /// Read by a manager when it is loaded. The in-order GetValue reads the index after the last one read.
    /// Runtime register callbacks run after the owner's Load returned; post-loaded callbacks once every register is loaded.
    /// </summary>
    public interface ILoadRegisterController
    {
        T GetValue<T>(uint p_index, bool p_isOptional = false);
        T GetValue<T>(int p_index, T p_defaultValue = default);
        T GetValue<T>();

        void SubscribeRuntimeRegisterLoadCallback(Guid p_registerGuid, Action<ILoadRegisterController> p_callback);
        void SubscribePostLoadedCallback(Action p_callback);
    }
}
