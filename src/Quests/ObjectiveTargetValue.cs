using Core.Analytics;

namespace Quests
{
    /// <summary>
    /// Reaches a target value. Each counted event is worth 1, or the number in its value parameter
    /// when one is named. Accumulative objectives add the values up ("win 3 levels"); the others
    /// need one event to reach the target on its own, keeping the best value seen.
    /// </summary>
    public class ObjectiveTargetValue : Objective
    {
        private readonly string m_valueParam;

        public int TargetValue { get; private set; }
        public int AccumulateValue { get; private set; }
        public bool IsAccumulative { get; private set; }

        public ObjectiveTargetValue(string eventName, string filterParam, string filterValue, string valueParam, int targetValue, bool isAccumulative)
            : base(eventName, filterParam, filterValue)
        {
            m_valueParam = valueParam;
            TargetValue = targetValue;
            IsAccumulative = isAccumulative;
        }

        public override bool IsComplete
        {
            get { return AccumulateValue >= TargetValue; }
        }

        public override int Progress
        {
            get { return AccumulateValue; }
            set { AccumulateValue = value; }
        }

        protected override bool Advance(Dispatcher.Param[] parameters)
        {
            int value = 1;
            if (m_valueParam != null)
            {
                Dispatcher.Param param = FindParam(parameters, m_valueParam);
                value = param != null ? System.Convert.ToInt32(param.value) : 0;
            }

            int previous = AccumulateValue;
            AccumulateValue = IsAccumulative ? AccumulateValue + value : System.Math.Max(AccumulateValue, value);
            return AccumulateValue != previous;
        }
    }
}
