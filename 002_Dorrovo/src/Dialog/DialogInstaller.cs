/*
 * Registers the dialog system's services in the Zenject container, each as one shared instance.
 * Parsers and command handlers are bound several times under a single interface, next to a
 * composite type of each kind.
 */
using Dorrovo.Dialog.Characters;
using Dorrovo.Dialog.Cheats;
using Dorrovo.Dialog.Commands;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Service;
using Dorrovo.Dialog.Text;
using Dorrovo.Dialog.Validation;
using Zenject;

namespace Dorrovo.Dialog
{
    public sealed class DialogInstaller : Installer<DialogInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<CharacterRegistry>().AsSingle();
            Container.Bind<ConditionValidationService>().AsSingle();
            Container.Bind<DialogRepository>().AsSingle();

            // The one DialogSeenService instance can be resolved both as its own type and as every
            // interface it implements.
            Container.BindInterfacesAndSelfTo<DialogSeenService>().AsSingle();

            // Zenject accepts several bindings under one interface. Injecting that interface as a
            // list receives all of them, while asking for it as a single value fails.
            Container.Bind<IConditionParser>().To<ItemCountConditionParser>().AsSingle();
            Container.Bind<IConditionParser>().To<DialogSeenConditionParser>().AsSingle();
            Container.Bind<CompositeConditionParser>().AsSingle();

            Container.Bind<ICommandHandler>().To<GiveItemCommandHandler>().AsSingle();
            Container.Bind<ICommandHandler>().To<RemoveItemCommandHandler>().AsSingle();
            Container.Bind<ICommandHandler>().To<MusicCommandHandler>().AsSingle();
            Container.Bind<CompositeCommandHandler>().AsSingle();

            Container.Bind<TextSubstitutionService>().AsSingle();
            Container.Bind<DialogRunner>().AsSingle();
            // Other code asks for IDialogService and receives this one DialogService.
            Container.Bind<IDialogService>().To<DialogService>().AsSingle();
            Container.Bind<DialogCheatLoader>().AsSingle();
        }
    }
}
