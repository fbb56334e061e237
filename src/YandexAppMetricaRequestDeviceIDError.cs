/// <summary>
/// Reasons a device ID request failed: UNKNOWN (0), NETWORK or INVALID_RESPONSE.
/// </summary>
public enum YandexAppMetricaRequestDeviceIDError
{
	UNKNOWN,
	NETWORK,
	INVALID_RESPONSE
}
