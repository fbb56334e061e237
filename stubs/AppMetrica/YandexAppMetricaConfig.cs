// Stand-in for the AppMetrica analytics SDK: its activation config, which src only names (ConfigUpdateHandler).
public struct YandexAppMetricaConfig
{
}
