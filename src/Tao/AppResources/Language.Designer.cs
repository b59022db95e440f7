namespace Tao.AppResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tao.AppResources.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string app_name {
            get {
                return ResourceManager.GetString("app_name", resourceCulture);
            }
        }
        
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        public static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        public static string apply {
            get {
                return ResourceManager.GetString("apply", resourceCulture);
            }
        }
        
        public static string browse {
            get {
                return ResourceManager.GetString("browse", resourceCulture);
            }
        }
        
        public static string minimize {
            get {
                return ResourceManager.GetString("minimize", resourceCulture);
            }
        }
        
        public static string maximize {
            get {
                return ResourceManager.GetString("maximize", resourceCulture);
            }
        }
        
        public static string restore {
            get {
                return ResourceManager.GetString("restore", resourceCulture);
            }
        }
        
        public static string close {
            get {
                return ResourceManager.GetString("close", resourceCulture);
            }
        }
        
        public static string message {
            get {
                return ResourceManager.GetString("message", resourceCulture);
            }
        }
        
        public static string information {
            get {
                return ResourceManager.GetString("information", resourceCulture);
            }
        }
        
        public static string field_name {
            get {
                return ResourceManager.GetString("field_name", resourceCulture);
            }
        }
        
        public static string field_dimensions {
            get {
                return ResourceManager.GetString("field_dimensions", resourceCulture);
            }
        }
        
        public static string field_file_size {
            get {
                return ResourceManager.GetString("field_file_size", resourceCulture);
            }
        }
        
        public static string field_format {
            get {
                return ResourceManager.GetString("field_format", resourceCulture);
            }
        }
        
        public static string field_email {
            get {
                return ResourceManager.GetString("field_email", resourceCulture);
            }
        }
        
        public static string field_license_key {
            get {
                return ResourceManager.GetString("field_license_key", resourceCulture);
            }
        }
        
        public static string field_your_name {
            get {
                return ResourceManager.GetString("field_your_name", resourceCulture);
            }
        }
        
        public static string add_images {
            get {
                return ResourceManager.GetString("add_images", resourceCulture);
            }
        }
        
        public static string add_folder {
            get {
                return ResourceManager.GetString("add_folder", resourceCulture);
            }
        }
        
        public static string add_images_tip {
            get {
                return ResourceManager.GetString("add_images_tip", resourceCulture);
            }
        }
        
        public static string add_folder_tip {
            get {
                return ResourceManager.GetString("add_folder_tip", resourceCulture);
            }
        }
        
        public static string refresh_preview {
            get {
                return ResourceManager.GetString("refresh_preview", resourceCulture);
            }
        }
        
        public static string activate_program {
            get {
                return ResourceManager.GetString("activate_program", resourceCulture);
            }
        }
        
        public static string visit_web_site {
            get {
                return ResourceManager.GetString("visit_web_site", resourceCulture);
            }
        }
        
        public static string language {
            get {
                return ResourceManager.GetString("language", resourceCulture);
            }
        }
        
        public static string files {
            get {
                return ResourceManager.GetString("files", resourceCulture);
            }
        }
        
        public static string clear_list {
            get {
                return ResourceManager.GetString("clear_list", resourceCulture);
            }
        }
        
        public static string remove_from_list {
            get {
                return ResourceManager.GetString("remove_from_list", resourceCulture);
            }
        }
        
        public static string no_images_yet {
            get {
                return ResourceManager.GetString("no_images_yet", resourceCulture);
            }
        }
        
        public static string tab_preview {
            get {
                return ResourceManager.GetString("tab_preview", resourceCulture);
            }
        }
        
        public static string tab_options {
            get {
                return ResourceManager.GetString("tab_options", resourceCulture);
            }
        }
        
        public static string tab_output {
            get {
                return ResourceManager.GetString("tab_output", resourceCulture);
            }
        }
        
        public static string drop_images_here {
            get {
                return ResourceManager.GetString("drop_images_here", resourceCulture);
            }
        }
        
        public static string welcome_hint {
            get {
                return ResourceManager.GetString("welcome_hint", resourceCulture);
            }
        }
        
        public static string original {
            get {
                return ResourceManager.GetString("original", resourceCulture);
            }
        }
        
        public static string processed {
            get {
                return ResourceManager.GetString("processed", resourceCulture);
            }
        }
        
        public static string resize_images {
            get {
                return ResourceManager.GetString("resize_images", resourceCulture);
            }
        }
        
        public static string resize_hint {
            get {
                return ResourceManager.GetString("resize_hint", resourceCulture);
            }
        }
        
        public static string target_size {
            get {
                return ResourceManager.GetString("target_size", resourceCulture);
            }
        }
        
        public static string width {
            get {
                return ResourceManager.GetString("width", resourceCulture);
            }
        }
        
        public static string height {
            get {
                return ResourceManager.GetString("height", resourceCulture);
            }
        }
        
        public static string pick_common_size {
            get {
                return ResourceManager.GetString("pick_common_size", resourceCulture);
            }
        }
        
        public static string resize_mode {
            get {
                return ResourceManager.GetString("resize_mode", resourceCulture);
            }
        }
        
        public static string aspect_ratio {
            get {
                return ResourceManager.GetString("aspect_ratio", resourceCulture);
            }
        }
        
        public static string crop_gravity {
            get {
                return ResourceManager.GetString("crop_gravity", resourceCulture);
            }
        }
        
        public static string filter_type {
            get {
                return ResourceManager.GetString("filter_type", resourceCulture);
            }
        }
        
        public static string change_resolution {
            get {
                return ResourceManager.GetString("change_resolution", resourceCulture);
            }
        }
        
        public static string dpi {
            get {
                return ResourceManager.GetString("dpi", resourceCulture);
            }
        }
        
        public static string rename_files {
            get {
                return ResourceManager.GetString("rename_files", resourceCulture);
            }
        }
        
        public static string rename_hint {
            get {
                return ResourceManager.GetString("rename_hint", resourceCulture);
            }
        }
        
        public static string renaming_mask {
            get {
                return ResourceManager.GetString("renaming_mask", resourceCulture);
            }
        }
        
        public static string result {
            get {
                return ResourceManager.GetString("result", resourceCulture);
            }
        }
        
        public static string numbering_starts_at {
            get {
                return ResourceManager.GetString("numbering_starts_at", resourceCulture);
            }
        }
        
        public static string add_watermark {
            get {
                return ResourceManager.GetString("add_watermark", resourceCulture);
            }
        }
        
        public static string watermark_hint {
            get {
                return ResourceManager.GetString("watermark_hint", resourceCulture);
            }
        }
        
        public static string watermark_type {
            get {
                return ResourceManager.GetString("watermark_type", resourceCulture);
            }
        }
        
        public static string position {
            get {
                return ResourceManager.GetString("position", resourceCulture);
            }
        }
        
        public static string text {
            get {
                return ResourceManager.GetString("text", resourceCulture);
            }
        }
        
        public static string copyright_information {
            get {
                return ResourceManager.GetString("copyright_information", resourceCulture);
            }
        }
        
        public static string choose_font {
            get {
                return ResourceManager.GetString("choose_font", resourceCulture);
            }
        }
        
        public static string current_colour {
            get {
                return ResourceManager.GetString("current_colour", resourceCulture);
            }
        }
        
        public static string logo_image {
            get {
                return ResourceManager.GetString("logo_image", resourceCulture);
            }
        }
        
        public static string no_logo_selected {
            get {
                return ResourceManager.GetString("no_logo_selected", resourceCulture);
            }
        }
        
        public static string pick_logo_file {
            get {
                return ResourceManager.GetString("pick_logo_file", resourceCulture);
            }
        }
        
        public static string opacity {
            get {
                return ResourceManager.GetString("opacity", resourceCulture);
            }
        }
        
        public static string file_format {
            get {
                return ResourceManager.GetString("file_format", resourceCulture);
            }
        }
        
        public static string file_format_hint {
            get {
                return ResourceManager.GetString("file_format_hint", resourceCulture);
            }
        }
        
        public static string output_format {
            get {
                return ResourceManager.GetString("output_format", resourceCulture);
            }
        }
        
        public static string extension_case {
            get {
                return ResourceManager.GetString("extension_case", resourceCulture);
            }
        }
        
        public static string case_leave {
            get {
                return ResourceManager.GetString("case_leave", resourceCulture);
            }
        }
        
        public static string case_upper {
            get {
                return ResourceManager.GetString("case_upper", resourceCulture);
            }
        }
        
        public static string case_lower {
            get {
                return ResourceManager.GetString("case_lower", resourceCulture);
            }
        }
        
        public static string quality_label {
            get {
                return ResourceManager.GetString("quality_label", resourceCulture);
            }
        }
        
        public static string destination {
            get {
                return ResourceManager.GetString("destination", resourceCulture);
            }
        }
        
        public static string destination_hint {
            get {
                return ResourceManager.GetString("destination_hint", resourceCulture);
            }
        }
        
        public static string output_folder {
            get {
                return ResourceManager.GetString("output_folder", resourceCulture);
            }
        }
        
        public static string choose_folder {
            get {
                return ResourceManager.GetString("choose_folder", resourceCulture);
            }
        }
        
        public static string overwrite_existing {
            get {
                return ResourceManager.GetString("overwrite_existing", resourceCulture);
            }
        }
        
        public static string keep_creation_date {
            get {
                return ResourceManager.GetString("keep_creation_date", resourceCulture);
            }
        }
        
        public static string strip_exif {
            get {
                return ResourceManager.GetString("strip_exif", resourceCulture);
            }
        }
        
        public static string process {
            get {
                return ResourceManager.GetString("process", resourceCulture);
            }
        }
        
        public static string process_failed {
            get {
                return ResourceManager.GetString("process_failed", resourceCulture);
            }
        }
        
        public static string processing {
            get {
                return ResourceManager.GetString("processing", resourceCulture);
            }
        }
        
        public static string pictures_location {
            get {
                return ResourceManager.GetString("pictures_location", resourceCulture);
            }
        }
        
        public static string save_location {
            get {
                return ResourceManager.GetString("save_location", resourceCulture);
            }
        }
        
        public static string all_image_formats {
            get {
                return ResourceManager.GetString("all_image_formats", resourceCulture);
            }
        }
        
        public static string new_version_available {
            get {
                return ResourceManager.GetString("new_version_available", resourceCulture);
            }
        }
        
        public static string activated_restart {
            get {
                return ResourceManager.GetString("activated_restart", resourceCulture);
            }
        }
        
        public static string can_not_connect_host {
            get {
                return ResourceManager.GetString("can_not_connect_host", resourceCulture);
            }
        }
        
        public static string activate {
            get {
                return ResourceManager.GetString("activate", resourceCulture);
            }
        }

        public static string activated_title {
            get {
                return ResourceManager.GetString("activated_title", resourceCulture);
            }
        }

        public static string activate_your_copy {
            get {
                return ResourceManager.GetString("activate_your_copy", resourceCulture);
            }
        }

        public static string activate_hint {
            get {
                return ResourceManager.GetString("activate_hint", resourceCulture);
            }
        }

        public static string latest_version {
            get {
                return ResourceManager.GetString("latest_version", resourceCulture);
            }
        }
        
        public static string web_site {
            get {
                return ResourceManager.GetString("web_site", resourceCulture);
            }
        }
        
        public static string email_placeholder {
            get {
                return ResourceManager.GetString("email_placeholder", resourceCulture);
            }
        }

        public static string key_placeholder {
            get {
                return ResourceManager.GetString("key_placeholder", resourceCulture);
            }
        }

        public static string not_activated_title {
            get {
                return ResourceManager.GetString("not_activated_title", resourceCulture);
            }
        }

        public static string unregistered_hint {
            get {
                return ResourceManager.GetString("unregistered_hint", resourceCulture);
            }
        }

        public static string try_free_days {
            get {
                return ResourceManager.GetString("try_free_days", resourceCulture);
            }
        }

        public static string purchase_now {
            get {
                return ResourceManager.GetString("purchase_now", resourceCulture);
            }
        }

        public static string language_hint {
            get {
                return ResourceManager.GetString("language_hint", resourceCulture);
            }
        }

        public static string mode_resizing {
            get {
                return ResourceManager.GetString("mode_resizing", resourceCulture);
            }
        }

        public static string mode_crop {
            get {
                return ResourceManager.GetString("mode_crop", resourceCulture);
            }
        }

        public static string type_width_height {
            get {
                return ResourceManager.GetString("type_width_height", resourceCulture);
            }
        }

        public static string type_fixed_height {
            get {
                return ResourceManager.GetString("type_fixed_height", resourceCulture);
            }
        }

        public static string type_fixed_width {
            get {
                return ResourceManager.GetString("type_fixed_width", resourceCulture);
            }
        }

        public static string type_keep_aspect {
            get {
                return ResourceManager.GetString("type_keep_aspect", resourceCulture);
            }
        }

        public static string pos_randomize {
            get {
                return ResourceManager.GetString("pos_randomize", resourceCulture);
            }
        }

        public static string pos_top_left {
            get {
                return ResourceManager.GetString("pos_top_left", resourceCulture);
            }
        }

        public static string pos_top_center {
            get {
                return ResourceManager.GetString("pos_top_center", resourceCulture);
            }
        }

        public static string pos_top_right {
            get {
                return ResourceManager.GetString("pos_top_right", resourceCulture);
            }
        }

        public static string pos_middle_left {
            get {
                return ResourceManager.GetString("pos_middle_left", resourceCulture);
            }
        }

        public static string pos_center {
            get {
                return ResourceManager.GetString("pos_center", resourceCulture);
            }
        }

        public static string pos_middle_right {
            get {
                return ResourceManager.GetString("pos_middle_right", resourceCulture);
            }
        }

        public static string pos_bottom_left {
            get {
                return ResourceManager.GetString("pos_bottom_left", resourceCulture);
            }
        }

        public static string pos_bottom_center {
            get {
                return ResourceManager.GetString("pos_bottom_center", resourceCulture);
            }
        }

        public static string pos_bottom_right {
            get {
                return ResourceManager.GetString("pos_bottom_right", resourceCulture);
            }
        }

        public static string wm_text {
            get {
                return ResourceManager.GetString("wm_text", resourceCulture);
            }
        }

        public static string wm_logo {
            get {
                return ResourceManager.GetString("wm_logo", resourceCulture);
            }
        }

        public static string size_avatar {
            get {
                return ResourceManager.GetString("size_avatar", resourceCulture);
            }
        }

        public static string size_thumbnail {
            get {
                return ResourceManager.GetString("size_thumbnail", resourceCulture);
            }
        }

        public static string size_web_email {
            get {
                return ResourceManager.GetString("size_web_email", resourceCulture);
            }
        }

        public static string size_message_board {
            get {
                return ResourceManager.GetString("size_message_board", resourceCulture);
            }
        }

        public static string size_15_monitor {
            get {
                return ResourceManager.GetString("size_15_monitor", resourceCulture);
            }
        }

        public static string size_17_monitor {
            get {
                return ResourceManager.GetString("size_17_monitor", resourceCulture);
            }
        }

        public static string size_19_monitor {
            get {
                return ResourceManager.GetString("size_19_monitor", resourceCulture);
            }
        }

        public static string size_21_monitor {
            get {
                return ResourceManager.GetString("size_21_monitor", resourceCulture);
            }
        }

        public static string size_no_resize {
            get {
                return ResourceManager.GetString("size_no_resize", resourceCulture);
            }
        }

        public static string not_now {
            get {
                return ResourceManager.GetString("not_now", resourceCulture);
            }
        }

        public static string reactivate {
            get {
                return ResourceManager.GetString("reactivate", resourceCulture);
            }
        }

        public static string activation_verify_failed {
            get {
                return ResourceManager.GetString("activation_verify_failed", resourceCulture);
            }
        }

        public static string already_purchased {
            get {
                return ResourceManager.GetString("already_purchased", resourceCulture);
            }
        }

        public static string nav_activate {
            get {
                return ResourceManager.GetString("nav_activate", resourceCulture);
            }
        }

        public static string nav_information {
            get {
                return ResourceManager.GetString("nav_information", resourceCulture);
            }
        }

        public static string app_description {
            get {
                return ResourceManager.GetString("app_description", resourceCulture);
            }
        }

        public static string company {
            get {
                return ResourceManager.GetString("company", resourceCulture);
            }
        }

        public static string office_address {
            get {
                return ResourceManager.GetString("office_address", resourceCulture);
            }
        }

        public static string support_email {
            get {
                return ResourceManager.GetString("support_email", resourceCulture);
            }
        }

        public static string features {
            get {
                return ResourceManager.GetString("features", resourceCulture);
            }
        }

        public static string feature_resize {
            get {
                return ResourceManager.GetString("feature_resize", resourceCulture);
            }
        }

        public static string feature_convert {
            get {
                return ResourceManager.GetString("feature_convert", resourceCulture);
            }
        }

        public static string feature_rename {
            get {
                return ResourceManager.GetString("feature_rename", resourceCulture);
            }
        }

        public static string feature_watermark {
            get {
                return ResourceManager.GetString("feature_watermark", resourceCulture);
            }
        }

        public static string feature_output {
            get {
                return ResourceManager.GetString("feature_output", resourceCulture);
            }
        }
    }
}
