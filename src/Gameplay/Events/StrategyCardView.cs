/*
 * Fills one strategy card from an EventStrategy and wires its button. Setup localizes each text
 * and hides any line whose text is empty or null. It adds an impulse discount line when the
 * strategy has one and routes clicks to the given callback.
 */
using System;
using LORMEVIA.Gameplay.Evolution;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Events
{
    public class StrategyCardView : MonoBehaviour
    {
        [SerializeField] private Image strategyCardImage;
        [SerializeField] private TMP_Text strategyDescription;

        [Header("Временные эффекты")]
        [SerializeField] private TMP_Text temporary1Text;
        [SerializeField] private TMP_Text temporary2Text;

        [Header("Постоянные последствия")]
        [SerializeField] private TMP_Text permanent1Text;
        [SerializeField] private TMP_Text permanent2Text;

        [Header("Импульс ветки (необязательно, можно оставить пустым)")]
        [SerializeField] private TMP_Text impulseText;

        [Header("Кнопка с очками адаптации")]
        [SerializeField] private Button selectButton;
        [SerializeField] private Image adaptationIcon;
        [SerializeField] private TMP_Text adaptationPointsText;

        public void Setup(EventStrategy strategy, Action onSelected)
        {
            strategyCardImage.sprite = strategy.Icon;
            strategyCardImage.enabled = strategy.Icon != null;

            // The null-conditional makes an unassigned LocalizedString produce null, which SetLine
            // treats as empty and hides.
            SetLine(strategyDescription, strategy.Description?.GetLocalizedString());
            SetLine(temporary1Text, strategy.TemporaryEffect1?.GetLocalizedString());
            SetLine(temporary2Text, strategy.TemporaryEffect2?.GetLocalizedString());
            SetLine(permanent1Text, strategy.PermanentConsequence1?.GetLocalizedString());
            SetLine(permanent2Text, strategy.PermanentConsequence2?.GetLocalizedString());
            SetLine(impulseText, BuildImpulseLine(strategy));

            // Shown as the plain number, without a sign.
            adaptationPointsText.text = $"{strategy.AdaptationPoints}";

            // Clearing first means that calling Setup again on the same card leaves a single click
            // handler.
            selectButton.onClick.RemoveAllListeners();
            selectButton.onClick.AddListener(() => onSelected?.Invoke());
        }

        private static string BuildImpulseLine(EventStrategy strategy)
        {
            // There is no line for branch None or a non-positive amount. For example, amount 5 on
            // a real branch gives "Скидка 5 ОА на «…»" with the branch's display name.
            if (strategy.ImpulseBranch == Evolution.EvolutionBranch.None || strategy.ImpulseAmount <= 0)
                return null;

            return $"Скидка {strategy.ImpulseAmount} ОА на «{strategy.ImpulseBranch.ToDisplayName()}»";
        }

        // Пустая строка = ноль места: блок просто прячется из карточки
        private static void SetLine(TMP_Text text, string value)
        {
            // Optional fields such as impulseText may be left unassigned; such lines are skipped.
            if (text == null) return;

            var hasValue = !string.IsNullOrEmpty(value);
            text.gameObject.SetActive(hasValue);
            // Text is only written when the line is shown, so a hidden field keeps its previous
            // text.
            if (hasValue) text.text = value;
        }
    }
}
