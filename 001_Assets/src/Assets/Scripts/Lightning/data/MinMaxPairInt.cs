using System;

namespace Assets.Scripts.Lightning.data
{
    [Serializable]
    public class MinMaxPairInt
    {
        public int Min;
        public int Max;
    }
}
