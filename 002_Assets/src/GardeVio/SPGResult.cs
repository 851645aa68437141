namespace GardeVio
{
	public class SPGResult
	{
		public string Result { get; set; }
		public string ExtraValue { get; set; }
	}

	// Facebook.cs 의 이름. Client 의 SPGResult 핸들러를 그대로 받도록 SPGResult 를 잇는다.
	public class LORVEVIKResult : SPGResult { }
}
