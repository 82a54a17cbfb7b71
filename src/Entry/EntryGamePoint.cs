/*
 * Starts the game from its entry scene. On Start it builds a GameBootstrap, passes it the
 * serialized audio mixer, then loads the scene named in _firstSceneToLoad.
 */
using LORMEVIA.Core;
using LORMEVIA.Core.Bootstrap;
using UnityEngine;
using UnityEngine.Audio;

namespace LORMEVIA.Entry
{
    // Входная точка игры - единственная сцена с этим объектом.
    public class EntryGamePoint : MonoBehaviour
    {
        [SerializeField] private AudioMixer audioMixer;
        
        [SerializeField] private string _firstSceneToLoad = "EntryMainMenuScene";

        private void Start()
        {
            var bootstrap = new GameBootstrap();
            bootstrap.Initialize(audioMixer);

            Debug.Log("[EntryGamePoint] GameBootstrap инициализирован, сервисы зарегистрированы.");
            // This runs only after Initialize has returned, so the first scene loads with the
            // bootstrap already done.
            G.SceneLoader.Load(_firstSceneToLoad);
        }
    }
}
