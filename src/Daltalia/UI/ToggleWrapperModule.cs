using Daltalia.DependencyInjection;
using UnityEngine.UI;
using UnityEngine;

namespace Daltalia.UI
{
    public class ToggleWrapperModule : Module
    {
        public override void RegisterTypes(Container container)
        {
            // The wrapper tag matches the Inject attribute on ToggleWrapper's toggle field.
            container.DeclareType<Toggle>(uGUIWrappers.WrapperTag);
            container.RegisterType<uGUIControlWrapper, ToggleWrapper>(typeof(Toggle).FullName);
        }
    }
}
