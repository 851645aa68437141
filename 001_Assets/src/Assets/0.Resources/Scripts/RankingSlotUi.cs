/*
 * Holds the labels and sprites that make up one ranking row, with no behaviour of its own.
 */
using UnityEngine;

public class RankingSlotUi : MonoBehaviour 
{
	public UILabel 		m_kLblRank;
	public UILabel 		m_kLblCountry;
	public UILabel 		m_kLblNicName;
	public UILabel 		m_kLblScore;
	public UILabel 		m_kLblPerson;

	public UISprite 	m_kSptCountry;
	public UISprite 	m_kSptRank;
}
