using System;
using System.Globalization;

namespace LORMEVIA.Gameplay.Resources
{
    /// <summary>
    /// Сокращённое отображение крупных чисел ресурсов: «12.4K», «1.2M» вместо длинного числа.
    /// Маленькие значения отображаются без суффикса.
    /// </summary>
    public static class NumberFormat
    {
        /// <summary>Сокращает положительное или отрицательное число до компактной строки.</summary>
        public static string Compact(float value)
        {
            var magnitude = Math.Abs(value);

            if (magnitude >= 1_000_000f)
            {
                return (value / 1_000_000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
            }

            if (magnitude >= 1_000f)
            {
                return (value / 1_000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
            }

            return value.ToString("0", CultureInfo.InvariantCulture);
        }

        /// <summary>Сокращает прирост в секунду, подставляя явный знак «+» у положительных значений.</summary>
        public static string CompactRate(float perSecond)
        {
            var sign = perSecond >= 0 ? "+" : "-";
            return sign + Compact(Math.Abs(perSecond)) + "/с";
        }
    }
}
