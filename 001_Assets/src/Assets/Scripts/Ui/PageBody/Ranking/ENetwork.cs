// 랭킹 서버 패킷 번호 (ANetwork.PACKET_WORLD_RANK, PACKET_COUNTRY_RANK, PACKET_COUNTRIES_RANK)
// Req : 첫 패킷, Ack : 이어지는 패킷
public class ENetwork
{
	public enum MsgType
	{
		WorldRankingReq = 17,
		WorldRankingAck,
		LocalRankingReq,
		LocalRankingAck,
		CountryRankingReq,
		CountryRankingAck,
	}
}
