using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Example;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class FrameworkTests
    {
        private interface IProbe
        {
        }

        private class ProbeManager : LogicManager<IObjectContainer>, IProbe, IInitializeElement, ITickElement, IDisposeElement
        {
            public readonly List<string> Calls = new List<string>();

            public ProbeManager(IObjectContainer p_container) : base(p_container)
            {
            }

            public void InitializeElement() => Calls.Add("initialize");
            public void TickElement() => Calls.Add("tick");
            public void DisposeElement() => Calls.Add("dispose");
        }

        private class ProbeInstaller : ObjectContainerInstaller
        {
            public override void Install()
            {
                new ProbeManager(Container);
            }
        }

        [Fact]
        public void InstalledManagerRegistersItselfAndRunsInitializeTickDispose()
        {
            var world = new World();
            var gameObject = new GameObject("Probe");
            gameObject.AddComponent<ProbeInstaller>();

            var container = world.Scene.AddObject(gameObject);
            var probe = (ProbeManager)container.GetElement<IProbe>();
            world.Tick(0.1f);
            world.Scene.Dispose();

            Assert.Equal(new[] { "initialize", "tick", "dispose" }, probe.Calls);
        }

        [Fact]
        public void TimerFinishesAfterItsGameMinutes()
        {
            var world = new World();
            var timer = world.Scene.GetElement<IDateTimeSceneManager>().CreateTimer(5u, this);

            world.Tick(4.5f / World.MINUTES_PER_SECOND);
            Assert.False(timer.IsCompleted);
            world.Tick(1f / World.MINUTES_PER_SECOND);
            Assert.True(timer.IsCompleted);
        }

        [Fact]
        public void InventoryRefusesWhatItCannotHoldOrDoesNotHold()
        {
            var world = new World();
            var pliers = world.Get<ItemSchemeSO>("pliers");

            Assert.False(world.Give("pliers", 1000));
            Assert.Null(world.Inventory.GetStack(pliers));
            Assert.True(world.Give("pliers"));
            Assert.False(world.Inventory.Remove(pliers, "", 2));
            Assert.Equal(1, world.Inventory.GetItemAmount(pliers));
        }
    }
}
