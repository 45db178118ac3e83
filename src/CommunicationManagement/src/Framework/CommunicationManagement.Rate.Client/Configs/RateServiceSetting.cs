/*
 * Rating service connection settings; every member comes from the inherited base settings.
 */
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.CommunicationManagement.Rate.Client.Configs;

public class RateServiceSetting: BaseServiceSettings
{
}
