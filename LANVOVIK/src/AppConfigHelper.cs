/*
 * Writes appSettings values into the executable's config file and reloads the section, so later
 * ConfigurationManager.AppSettings reads see the new value in the same process.
 * MarkClientGuideShown uses this to persist "0" for the client guide key and then always clears
 * the in-memory LANVOVIKConfig flag, even when the write fails.
 */
using System;
using System.Configuration;

namespace LANVOVIK
{
    /// <summary>
    /// 运行时修改 exe.config/app.config 中 appSettings 的帮助方法。
    /// </summary>
    public static class AppConfigHelper
    {
        /// <summary>显示客户端使用指引的键名。</summary>
        public const string ShowClientGuideKey = "ShowClientGuide";

        /// <summary>
        /// 设置（或新增）给定键的值，并保存到配置文件。
        /// </summary>
        public static void SetAppSetting(string key, string value)
        {
            // Opens the config for the exe itself, not a per-user file.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // The indexer returns null for a missing key, so a new key is added here instead of
            // updated.
            if (configuration.AppSettings.Settings[key] == null)
            {
                configuration.AppSettings.Settings.Add(key, value);
            }
            else
            {
                configuration.AppSettings.Settings[key].Value = value;
            }

            configuration.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, ConfigurationManager keeps serving the cached value until
            // restart.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 永久关闭客户端使用指引开关，并同步更新当前进程的配置状态。
        /// </summary>
        public static void MarkClientGuideShown()
        {
            try
            {
                SetAppSetting(ShowClientGuideKey, "0");
            }
            catch (Exception)
            {
                // 持久化失败时仍关闭当前进程内的开关，保证本次会话不再弹窗。
            }

            COM.Model.LANVOVIKConfig.ShowClientGuide = false;
        }
    }
}
