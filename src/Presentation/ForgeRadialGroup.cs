/*
 * Wraps a fixed array of radial entries as one construction UI group, stored as given, with a new
 * GUID generated for each instance.
 */
using System;
using ElleLia.VF.Construction.Presentation;

namespace ElleLia.VF.Production.Presentation
{
    internal class ForgeRadialGroup : IConstructionUIGroup
    {
        private readonly IConstructionUIElement[] _elements;
        public IConstructionUIElement[] Elements => _elements;
        public string GUID { get; } = Guid.NewGuid().ToString();

        public ForgeRadialGroup(IConstructionUIElement[] p_elements)
        {
            _elements = p_elements;
        }
    }
}
