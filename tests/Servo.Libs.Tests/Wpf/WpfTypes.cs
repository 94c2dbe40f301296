using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// WPF does not run here. So that view models holding or calling a few WPF types load, the
    /// runtime is handed, for the whole test run, assemblies of the WPF names holding only these:
    /// PresentationFramework: Application (Current is one instance, its Dispatcher runs calls at
    /// once) and an empty UserControl (so that controls a view model holds, as the scope's Chart,
    /// load); System.Xaml: IComponentConnector, which those controls implement. WindowsBase and
    /// PresentationCore are tests/WpfTypes. Anything else of WPF still fails to load, as before.
    /// </summary>
    static class WpfTypes
    {
        const MethodAttributes Accessor = MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName;

        [ModuleInitializer]
        internal static void Install() => AssemblyLoadContext.Default.Resolving += (context, name) => name.Name switch
        {
            "PresentationFramework" => Load(context, name, PresentationFramework),
            "System.Xaml" => Load(context, name, SystemXaml),
            _ => null
        };

        /// <summary>
        /// The timer in the named field of a view model.
        /// </summary>
        public static System.Windows.Threading.DispatcherTimer Timer(object vm, string field = "_timer") =>
            (System.Windows.Threading.DispatcherTimer)vm.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);

        static Assembly Load(AssemblyLoadContext context, AssemblyName name, Action<ModuleBuilder> define)
        {
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
            define(builder.DefineDynamicModule(name.Name));
            var image = new MemoryStream();
            builder.Save(image);
            image.Position = 0;
            return context.LoadFromStream(image);
        }

        static void PresentationFramework(ModuleBuilder module)
        {
            var owner = typeof(System.Windows.Threading.DispatcherObject);
            var app = module.DefineType("System.Windows.Application", TypeAttributes.Public, owner);
            var ctor = Constructor(app, owner.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes));
            var current = app.DefineField("_current", app, FieldAttributes.Private | FieldAttributes.Static);
            Body(app.DefineTypeInitializer(), il =>
            {
                il.Emit(OpCodes.Newobj, ctor);
                il.Emit(OpCodes.Stsfld, current);
            });
            var get = app.DefineMethod("get_Current", Accessor | MethodAttributes.Static, app, Type.EmptyTypes);
            Body(get, il => il.Emit(OpCodes.Ldsfld, current));
            app.DefineProperty("Current", PropertyAttributes.None, app, null).SetGetMethod(get);
            app.CreateType();
            var control = module.DefineType("System.Windows.Controls.UserControl", TypeAttributes.Public, owner);
            Constructor(control, owner.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes));
            control.CreateType();
        }

        static void SystemXaml(ModuleBuilder module)
        {
            var connector = module.DefineType("System.Windows.Markup.IComponentConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
            const MethodAttributes member = MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot;
            connector.DefineMethod("Connect", member, typeof(void), new[] { typeof(int), typeof(object) });
            connector.DefineMethod("InitializeComponent", member, typeof(void), Type.EmptyTypes);
            connector.CreateType();
        }

        static ConstructorBuilder Constructor(TypeBuilder type, ConstructorInfo baseCtor)
        {
            var ctor = type.DefineConstructor(MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName, CallingConventions.Standard, Type.EmptyTypes);
            Body(ctor.GetILGenerator(), il =>
            {
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Call, baseCtor);
            });
            return ctor;
        }

        static void Body(MethodBuilder m, Action<ILGenerator> emit) => Body(m.GetILGenerator(), emit);

        static void Body(ConstructorBuilder m, Action<ILGenerator> emit) => Body(m.GetILGenerator(), emit);

        static void Body(ILGenerator il, Action<ILGenerator> emit)
        {
            emit(il);
            il.Emit(OpCodes.Ret);
        }
    }
}
