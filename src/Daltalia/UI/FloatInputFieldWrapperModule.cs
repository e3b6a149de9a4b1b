using Daltalia;
using Daltalia.DependencyInjection;

namespace Daltalia.UI
{
    public class FloatInputFieldWrapperModule : Module
    {
        public override void RegisterTypes(Container container) 
        {
            // The wrapper tag must match the Inject attribute on the wrapper field.
            container.DeclareType<FloatInputField>(uGUIWrappers.WrapperTag);
            container.RegisterType<uGUIControlWrapper, FloatInputFieldWrapper>(typeof(FloatInputField).FullName);
        }
    }
}
