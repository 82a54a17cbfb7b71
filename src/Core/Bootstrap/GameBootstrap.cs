/*
 * Builds the single service container at startup, creates each core service with its dependencies
 * passed through constructors, then publishes the container through G so the static accessors can
 * resolve it. Creation order follows the dependencies: settings before localization, resources
 * before the evolution tree, and the tree and event services before achievements.
 */
using UnityEngine;
using UnityEngine.Audio;
using LORMEVIA.Core.DI;
using LORMEVIA.Core.Settings;
using LORMEVIA.Gameplay.Evolution;
using LORMEVIA.Core.SceneManagement;
using LORMEVIA.Gameplay.Resources;
using LORMEVIA.Gameplay.Events;
using LORMEVIA.Gameplay.Achievements;

namespace LORMEVIA.Core.Bootstrap
{
    public class GameBootstrap
    {
        public void Initialize(AudioMixer audioMixer)
        {
            var container = new ServiceContainer();
            
            // Регистрация
            RegisterCoreServices(container, audioMixer);

            // Установка
            G.SetContainer(container);
        }

        private void RegisterCoreServices(ServiceContainer container, AudioMixer audioMixer)
        {
            container.Register(new SceneLoader());
            var settings = new SettingsService(audioMixer);
            // Saved volumes reach the mixer right away at startup, before any settings screen is
            // opened.
            settings.ApplyAudio();
            container.Register(settings);
            container.Register(new LocalizationService(settings));

            var resourceService = new ResourceService();
            container.Register(resourceService);

            var treeService = new EvolutionTreeService(resourceService);
            container.Register(treeService);
            container.Register(new EvolutionNodeSelectionService());

            var eventService = new GameEventService();
            container.Register(eventService);
            container.Register(new AchievementService(treeService, eventService));
        }
    }
}
