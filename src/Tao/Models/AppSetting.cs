/*
 * The application's settings record, stored with id 1, holding the registration data and the
 * first-run date the trial counts from.
 */
using System;

namespace Tao.Models
{
    public class AppSetting
    {
        public int Id { get; set; }
        public string RegisteredName { get; set; }
        public string RegisteredEmailAddress { get; set; }
        public string LicenseKey { get; set; }
        public DateTime FirstRunDate { get; set; }
    }
}
