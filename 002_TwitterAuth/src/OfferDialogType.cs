/*
 * Offer dialog kinds; iOSConnector shows OfferTwitterBackground after a Twitter login reward.
 */
using UnityEngine;

public enum OfferDialogType
{
	OfferTwitterBackground,
	OfferInstallGame,
	OfferInviteSocialFriends,
	OfferConnectToSocialNetworks
};
