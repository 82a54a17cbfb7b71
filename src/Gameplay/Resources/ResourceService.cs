using System;

namespace LORMEVIA.Gameplay.Resources
{
    /// <summary>
    /// Хранит текущие запасы игрока (энергия, генетика, адаптация и популяция) и расходует их
    /// на покупку узлов дерева эволюции. Здесь нет знания об уровнях и ветках дерева:
    /// ResourceService ничего не знает о дереве эволюции, его задача — только хранение и расход запаса.
    /// </summary>
    public class ResourceService
    {
        /// <summary>
        /// Сколько энергии теряет одна единица популяции в секунду (содержание существ).
        /// </summary>
        private const float EnergyUpkeepPerPopulation = 0.05f;

        /// <summary>
        /// Сколько генетического материала добавляется каждую секунду на каждую единицу популяции.
        /// </summary>
        private const float GeneticsPerPopulationPerSecond = 0f;

        public float Energy { get; private set; } = 100f;
        public float Genetics { get; private set; } = 50f;
        public float Population { get; private set; } = 50f;
        public float Adaptation { get; private set; }

        /// <summary>Прирост энергии в секунду, рассчитанный в последнем такте.</summary>
        public float EnergyRatePerSecond { get; private set; }
        /// <summary>Прирост генетики в секунду, рассчитанный в последнем такте.</summary>
        public float GeneticsRatePerSecond { get; private set; }

        public event Action Changed;

        public void AddEnergy(float amount)
        {
            if (amount <= 0f)
            {
                return;
            }

            Energy += amount;
            Changed?.Invoke();
        }

        /// <summary>
        /// Списывает генетический материал, если хватает. Возвращает false, если запаса недостаточно.
        /// </summary>
        public bool TrySpendGenetics(float amount)
        {
            if (amount <= 0f)
            {
                return true;
            }
            if (Genetics < amount)
            {
                return false;
            }

            Genetics -= amount;
            Changed?.Invoke();
            return true;
        }

        public void AddAdaptation(float amount)
        {
            if (amount <= 0f)
            {
                return;
            }

            Adaptation += amount;
            Changed?.Invoke();
        }

        /// <summary>
        /// Списывает стоимость покупки, если хватает запаса; возвращает false, если узел купить нельзя.
        /// </summary>
        public bool TrySpend(float energy, float genetics, float adaptation)
        {
            if (Energy < energy || Genetics < genetics || Adaptation < adaptation)
            {
                return false;
            }

            Energy -= energy;
            Genetics -= genetics;
            Adaptation -= adaptation;
            Changed?.Invoke();
            return true;
        }

        /// <summary>
        /// Применяет пассивный прирост в текущем такте симуляции: генетика растёт пропорционально
        /// популяции и <c>geneticsGainMultiplier</c> плюс бонус узлов, энергия — на бонус узлов.
        /// Запасы никогда не опускаются ниже нуля.
        /// </summary>
        /// <param name="deltaTime">Шаг симуляции в секундах.</param>
        /// <param name="geneticsGainMultiplier">Множитель скорости сбора генетики.</param>
        /// <param name="energyRateBonus">Чистый прирост энергии в секунду — например, от узла фильтрационной ветки.</param>
        /// <param name="geneticsRateBonus">Чистый прирост генетики в секунду — например, от узла фильтрационной ветки.</param>
        public void Tick(float deltaTime, float geneticsGainMultiplier = 1f, float energyRateBonus = 0f, float geneticsRateBonus = 0f)
        {
            if (deltaTime <= 0f)
            {
                return;
            }

            var populationGeneticsGain = Population * GeneticsPerPopulationPerSecond * geneticsGainMultiplier;
            EnergyRatePerSecond = energyRateBonus;
            GeneticsRatePerSecond = populationGeneticsGain + geneticsRateBonus;

            Energy = System.Math.Max(0f, Energy + EnergyRatePerSecond * deltaTime);
            Genetics = System.Math.Max(0f, Genetics + GeneticsRatePerSecond * deltaTime);
            Adaptation = System.Math.Max(0f, Adaptation);
            Changed?.Invoke();
        }
    }
}
