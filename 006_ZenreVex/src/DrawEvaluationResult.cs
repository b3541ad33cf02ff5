namespace ZenreVex
{
    /// <summary>
    /// Класс представляющий собой результат работы
    /// алгоритма DrawEvaluate.
    /// </summary>
    public class DrawEvaluationResult
    {
        /// <summary>
        /// У героя туз масти флеш-дро.
        /// </summary>
        public bool AhighInFDro { get; set; }

        /// <summary>
        /// Агент флеш-дроу, может стать флешом на следующей улице.
        /// </summary>
        public bool FlushDraw { get; set; }

        /// <summary>
        /// Агент может стать стритом сразу с двух сторон на следующей улице.
        /// </summary>
        public bool StraightDraw { get; set; }

        /// <summary>
        /// Бэкдор флеш-дро.
        /// </summary>
        public bool Backdoor { get; set; }

        /// <summary>
        /// Гатшот: стрит-дро с одним нужным значением карты.
        /// </summary>
        public bool Gutshot { get; set; }

        /// <summary>
        /// Значение карты которым можно добрать GutShotDraw
        /// </summary>
        public int GutshotOut { get; set; }

        /// <summary>
        /// Наличие дабл флеш дроу
        /// </summary>
        public bool IsDoubleFlushDraw { get; set; }

        /// <summary>
        /// флеш-ауты
        /// </summary>
        public int FlushOuts { get; set; }

        /// <summary>
        /// стрит-ауты
        /// </summary>
        public int StraightOuts { get; set; }

        /// <summary>
        /// Количество бэкдор-дро
        /// </summary>
        public int BackdoorCount { get; set; }
    }
}
