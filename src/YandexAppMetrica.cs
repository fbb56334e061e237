/// <summary>
/// Callback signature that receives one config object and returns nothing.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
