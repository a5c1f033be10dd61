namespace Shared.Localization {
    using System.Reflection;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Shared.Localization.Language", typeof(Language).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string controlcentral_controlcenter {
            get {
                return ResourceManager.GetString("controlcentral_controlcenter", resourceCulture);
            }
        }
        
        internal static string controlcentral_description {
            get {
                return ResourceManager.GetString("controlcentral_description", resourceCulture);
            }
        }
        
        internal static string controlcentral_dialog_confirmpassword {
            get {
                return ResourceManager.GetString("controlcentral_dialog_confirmpassword", resourceCulture);
            }
        }
        
        internal static string controlcentral_dialog_error {
            get {
                return ResourceManager.GetString("controlcentral_dialog_error", resourceCulture);
            }
        }
        
        internal static string controlcentral_dialog_success {
            get {
                return ResourceManager.GetString("controlcentral_dialog_success", resourceCulture);
            }
        }
        
        internal static string controlcentral_dialog_wrongpassword {
            get {
                return ResourceManager.GetString("controlcentral_dialog_wrongpassword", resourceCulture);
            }
        }
        
        internal static string controlcentral_editorplaceholdertext {
            get {
                return ResourceManager.GetString("controlcentral_editorplaceholdertext", resourceCulture);
            }
        }
        
        internal static string controlcentral_header {
            get {
                return ResourceManager.GetString("controlcentral_header", resourceCulture);
            }
        }
        
        internal static string controlcentral_info {
            get {
                return ResourceManager.GetString("controlcentral_info", resourceCulture);
            }
        }
        
        internal static string controlcentral_interval {
            get {
                return ResourceManager.GetString("controlcentral_interval", resourceCulture);
            }
        }
        
        internal static string controlcentral_messageplaceholder {
            get {
                return ResourceManager.GetString("controlcentral_messageplaceholder", resourceCulture);
            }
        }
        
        internal static string controlcentral_send {
            get {
                return ResourceManager.GetString("controlcentral_send", resourceCulture);
            }
        }
        
        internal static string controlcentral_timeinterval_hour {
            get {
                return ResourceManager.GetString("controlcentral_timeinterval_hour", resourceCulture);
            }
        }
        
        internal static string controlcentral_timeinterval_hour_plural {
            get {
                return ResourceManager.GetString("controlcentral_timeinterval_hour_plural", resourceCulture);
            }
        }
        
        internal static string controlcentral_unit {
            get {
                return ResourceManager.GetString("controlcentral_unit", resourceCulture);
            }
        }
        
        internal static string drivingloglist_action_cancel {
            get {
                return ResourceManager.GetString("drivingloglist_action_cancel", resourceCulture);
            }
        }
        
        internal static string drivingloglist_action_header {
            get {
                return ResourceManager.GetString("drivingloglist_action_header", resourceCulture);
            }
        }
        
        internal static string drivingloglist_action_save {
            get {
                return ResourceManager.GetString("drivingloglist_action_save", resourceCulture);
            }
        }
        
        internal static string drivingloglist_change_to_business {
            get {
                return ResourceManager.GetString("drivingloglist_change_to_business", resourceCulture);
            }
        }
        
        internal static string drivingloglist_change_to_private {
            get {
                return ResourceManager.GetString("drivingloglist_change_to_private", resourceCulture);
            }
        }
        
        internal static string drivingloglist_edit_comment {
            get {
                return ResourceManager.GetString("drivingloglist_edit_comment", resourceCulture);
            }
        }
        
        internal static string map_header {
            get {
                return ResourceManager.GetString("map_header", resourceCulture);
            }
        }
        
        internal static string no_network_warning {
            get {
                return ResourceManager.GetString("no_network_warning", resourceCulture);
            }
        }
        
        internal static string remote_addnote {
            get {
                return ResourceManager.GetString("remote_addnote", resourceCulture);
            }
        }
        
        internal static string remote_description {
            get {
                return ResourceManager.GetString("remote_description", resourceCulture);
            }
        }
        
        internal static string remote_dialog_error_header {
            get {
                return ResourceManager.GetString("remote_dialog_error_header", resourceCulture);
            }
        }
        
        internal static string remote_dialog_error_message {
            get {
                return ResourceManager.GetString("remote_dialog_error_message", resourceCulture);
            }
        }
        
        internal static string remote_otheruseronthisunitmessage_1 {
            get {
                return ResourceManager.GetString("remote_otheruseronthisunitmessage_1", resourceCulture);
            }
        }
        
        internal static string remote_otheruseronthisunitmessage_2 {
            get {
                return ResourceManager.GetString("remote_otheruseronthisunitmessage_2", resourceCulture);
            }
        }
        
        internal static string remote_useronotherunitmessage_1 {
            get {
                return ResourceManager.GetString("remote_useronotherunitmessage_1", resourceCulture);
            }
        }
        
        internal static string remote_useronotherunitmessage_2 {
            get {
                return ResourceManager.GetString("remote_useronotherunitmessage_2", resourceCulture);
            }
        }
        
        internal static string remote_useronotherunitmessage_3 {
            get {
                return ResourceManager.GetString("remote_useronotherunitmessage_3", resourceCulture);
            }
        }
        
        internal static string remotestate_buisness {
            get {
                return ResourceManager.GetString("remotestate_buisness", resourceCulture);
            }
        }
        
        internal static string remotestate_private {
            get {
                return ResourceManager.GetString("remotestate_private", resourceCulture);
            }
        }
        
        internal static string routelog_comment {
            get {
                return ResourceManager.GetString("routelog_comment", resourceCulture);
            }
        }
        
        internal static string routelog_km {
            get {
                return ResourceManager.GetString("routelog_km", resourceCulture);
            }
        }
        
        internal static string routelog_noaccess {
            get {
                return ResourceManager.GetString("routelog_noaccess", resourceCulture);
            }
        }
        
        internal static string routelog_noresult {
            get {
                return ResourceManager.GetString("routelog_noresult", resourceCulture);
            }
        }
        
        internal static string routelog_search {
            get {
                return ResourceManager.GetString("routelog_search", resourceCulture);
            }
        }
        
        internal static string routelog_time {
            get {
                return ResourceManager.GetString("routelog_time", resourceCulture);
            }
        }
        
        internal static string routelog_today {
            get {
                return ResourceManager.GetString("routelog_today", resourceCulture);
            }
        }
        
        internal static string routelog_type {
            get {
                return ResourceManager.GetString("routelog_type", resourceCulture);
            }
        }
        
        internal static string routelog_yesterday {
            get {
                return ResourceManager.GetString("routelog_yesterday", resourceCulture);
            }
        }
        
        internal static string routes_selectroute {
            get {
                return ResourceManager.GetString("routes_selectroute", resourceCulture);
            }
        }
        
        internal static string select_no_route {
            get {
                return ResourceManager.GetString("select_no_route", resourceCulture);
            }
        }
        
        internal static string settings_autoupdate {
            get {
                return ResourceManager.GetString("settings_autoupdate", resourceCulture);
            }
        }
        
        internal static string settings_error_no_units {
            get {
                return ResourceManager.GetString("settings_error_no_units", resourceCulture);
            }
        }
        
        internal static string settings_error_unknown {
            get {
                return ResourceManager.GetString("settings_error_unknown", resourceCulture);
            }
        }
        
        internal static string settings_error_wrongusername {
            get {
                return ResourceManager.GetString("settings_error_wrongusername", resourceCulture);
            }
        }
        
        internal static string settings_header {
            get {
                return ResourceManager.GetString("settings_header", resourceCulture);
            }
        }
        
        internal static string settings_login {
            get {
                return ResourceManager.GetString("settings_login", resourceCulture);
            }
        }
        
        internal static string settings_lostpassword {
            get {
                return ResourceManager.GetString("settings_lostpassword", resourceCulture);
            }
        }
        
        internal static string settings_password {
            get {
                return ResourceManager.GetString("settings_password", resourceCulture);
            }
        }
        
        internal static string settings_username {
            get {
                return ResourceManager.GetString("settings_username", resourceCulture);
            }
        }
        
        internal static string toolbar_allonmap {
            get {
                return ResourceManager.GetString("toolbar_allonmap", resourceCulture);
            }
        }
        
        internal static string toolbar_map_hybrid {
            get {
                return ResourceManager.GetString("toolbar_map_hybrid", resourceCulture);
            }
        }
        
        internal static string toolbar_map_satellite {
            get {
                return ResourceManager.GetString("toolbar_map_satellite", resourceCulture);
            }
        }
        
        internal static string toolbar_map_street {
            get {
                return ResourceManager.GetString("toolbar_map_street", resourceCulture);
            }
        }
        
        internal static string toolbar_settings {
            get {
                return ResourceManager.GetString("toolbar_settings", resourceCulture);
            }
        }
        
        internal static string unitlist_action_buisinessswitch {
            get {
                return ResourceManager.GetString("unitlist_action_buisinessswitch", resourceCulture);
            }
        }
        
        internal static string unitlist_action_cancel {
            get {
                return ResourceManager.GetString("unitlist_action_cancel", resourceCulture);
            }
        }
        
        internal static string unitlist_action_controlcenter {
            get {
                return ResourceManager.GetString("unitlist_action_controlcenter", resourceCulture);
            }
        }
        
        internal static string unitlist_action_header {
            get {
                return ResourceManager.GetString("unitlist_action_header", resourceCulture);
            }
        }
        
        internal static string unitlist_action_milagelog {
            get {
                return ResourceManager.GetString("unitlist_action_milagelog", resourceCulture);
            }
        }
        
        internal static string unitlist_action_showonmap {
            get {
                return ResourceManager.GetString("unitlist_action_showonmap", resourceCulture);
            }
        }
        
        internal static string unitlist_back {
            get {
                return ResourceManager.GetString("unitlist_back", resourceCulture);
            }
        }
        
        internal static string unitlist_day {
            get {
                return ResourceManager.GetString("unitlist_day", resourceCulture);
            }
        }
        
        internal static string unitlist_days {
            get {
                return ResourceManager.GetString("unitlist_days", resourceCulture);
            }
        }
        
        internal static string unitlist_header {
            get {
                return ResourceManager.GetString("unitlist_header", resourceCulture);
            }
        }
        
        internal static string unitlist_hour {
            get {
                return ResourceManager.GetString("unitlist_hour", resourceCulture);
            }
        }
        
        internal static string unitlist_hours {
            get {
                return ResourceManager.GetString("unitlist_hours", resourceCulture);
            }
        }
        
        internal static string unitlist_minute {
            get {
                return ResourceManager.GetString("unitlist_minute", resourceCulture);
            }
        }
        
        internal static string unitlist_minutes {
            get {
                return ResourceManager.GetString("unitlist_minutes", resourceCulture);
            }
        }
        
        internal static string unitlist_satelites {
            get {
                return ResourceManager.GetString("unitlist_satelites", resourceCulture);
            }
        }
    }
}
