using System;

namespace Assets.Scripts.Lightning.data
{
    [Serializable]
    public class MinMaxPairFloat
    {
        public float Min;
        public float Max;
    }
}
