/*
 * Turns a button into a one-shot pickup: a click or a Collect call raises Collected once, with
 * whether a creature ate it, then destroys the object.
 */
using System;
using LORMEVIA.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Resources
{
    [RequireComponent(typeof(Button))]
    public class EnergyOrb : MonoBehaviour
    {
        public event Action<bool> Collected;

        private Button _buttonEnergyOrb;
        private bool _isCollected;

        private void Awake()
        {
            _buttonEnergyOrb = GetComponent<Button>();
            _buttonEnergyOrb.onClick.AddListener(() => Collect());
        }

        private void OnDestroy()
        {
            _buttonEnergyOrb.onClick.RemoveAllListeners();
        }

        public void Collect(bool isByOrbEater = false)
        {
            // Destroy takes effect at frame end, so this flag blocks repeat calls from a click,
            // the click area and a creature in the same frame.
            if (_isCollected)
                return;

            _isCollected = true;
            Collected?.Invoke(isByOrbEater);
            Destroy(gameObject);
        }
    }
}
