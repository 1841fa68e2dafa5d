namespace Brarelio.Common.App.Login.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brarelio.Common.App.Login.Localization.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenlookupvorgänge, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Autorisierung fehlgeschlagen ähnelt.
        /// </summary>
        public static string AUTHORIZATION_FAILD {
            get {
                return ResourceManager.GetString("AUTHORIZATION_FAILD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ihre Berechtigung für den Kamerazugriff fehlt.ähnelt.
        /// </summary>
        public static string CAMERA_PERMISSION_REQUIRED {
            get {
                return ResourceManager.GetString("CAMERA_PERMISSION_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abbrechen ähnelt.
        /// </summary>
        public static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mit der Anmeldung ähnelt.
        /// </summary>
        public static string CONTINUETOLOGIN {
            get {
                return ResourceManager.GetString("CONTINUETOLOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anmeldeinformationen gespeichert nicht im Speicher ähnelt.
        /// </summary>
        public static string CREDENTILAS_NOT_SAVED_IN_STORAGE {
            get {
                return ResourceManager.GetString("CREDENTILAS_NOT_SAVED_IN_STORAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Um QR-Code scannen zu können, müssen Sie zuerst die Berechtigung für den Kamerazugriff ändern ähnelt.
        /// </summary>
        public static string ENABLE_PERMISSION_CAMERA_IN_SETTINGS {
            get {
                return ResourceManager.GetString("ENABLE_PERMISSION_CAMERA_IN_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        /// </summary>
        public static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ein Fehler ist aufgetreten ähnelt.
        /// </summary>
        public static string ERROR_OCCURRED {
            get {
                return ResourceManager.GetString("ERROR_OCCURRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Autorisierung fehlgeschlagen ähnelt.
        /// </summary>
        public static string FAILED_AUTHORIZATION {
            get {
                return ResourceManager.GetString("FAILED_AUTHORIZATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist eine Eingabe erforderlich. Bitte unternehmen Sie ähnelt.
        /// </summary>
        public static string INPUT_REQUIRED {
            get {
                return ResourceManager.GetString("INPUT_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installation ähnelt.
        /// </summary>
        public static string INSTALLATION {
            get {
                return ResourceManager.GetString("INSTALLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Internetverbindung ähnelt.
        /// </summary>
        public static string INTERNET_CONNECTION {
            get {
                return ResourceManager.GetString("INTERNET_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ANMELDEVORGANG ERNEUT AUSFÜHREN ähnelt.
        /// </summary>
        public static string LOGIN_AGAIN_UPPER_CASE {
            get {
                return ResourceManager.GetString("LOGIN_AGAIN_UPPER_CASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ANMELDEN ähnelt.
        /// </summary>
        public static string LOGIN_UPPER_CASE {
            get {
                return ResourceManager.GetString("LOGIN_UPPER_CASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MANUELLER ZUGANG ähnelt.
        /// </summary>
        public static string MANUAL_CONFIGURATION {
            get {
                return ResourceManager.GetString("MANUAL_CONFIGURATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name der Installation ähnelt.
        /// </summary>
        public static string NAME_OF_INSTALLATION {
            get {
                return ResourceManager.GetString("NAME_OF_INSTALLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Derzeit ist keine Internetverbindung verfügbar. Überprüfen ähnelt.
        /// </summary>
        public static string NO_INTERNET_CONNECTION_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_INTERNET_CONNECTION_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die wurde nicht geladen ähnelt.
        /// </summary>
        public static string NOT_LOADED {
            get {
                return ResourceManager.GetString("NOT_LOADED", resourceCulture);
            }
        }
        
        /// <summary>
        ///    wurde nicht entfernt gesucht.
        /// </summary>
        public static string NOT_REMOVED {
            get {
                return ResourceManager.GetString("NOT_REMOVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ist nicht richtig formatiert ähnelt.
        /// </summary>
        public static string NOT_WELL_FORMED {
            get {
                return ResourceManager.GetString("NOT_WELL_FORMED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OK ähnelt.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwort ähnelt.
        /// </summary>
        public static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte überprüfen Sie Ihre Benutzernamen und Passwort ähnelt.
        /// </summary>
        public static string PLEASE_CHECK_USERNAME_AND_PASSWORD {
            get {
                return ResourceManager.GetString("PLEASE_CHECK_USERNAME_AND_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den Server und den Namen der Installation ähnelt.
        /// </summary>
        public static string PLEASE_ENTER_THE_SERVER_AND_THE_NAME_OF_THE_INSTALLATION {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_THE_SERVER_AND_THE_NAME_OF_THE_INSTALLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte versuchen Sie es erneut ähnelt.
        /// </summary>
        public static string PLEASE_TRY_AGAIN {
            get {
                return ResourceManager.GetString("PLEASE_TRY_AGAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte verwenden Sie einen gültigen QR-Code ähnelt.
        /// </summary>
        public static string PLEASE_USE_A_VALID_QR_CODE {
            get {
                return ResourceManager.GetString("PLEASE_USE_A_VALID_QR_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ein Fehler ist während des QR-Scanvorgangs aufgetreten ähnelt.
        /// </summary>
        public static string QR_SCAN_ERROR {
            get {
                return ResourceManager.GetString("QR_SCAN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QR Scan fehlgeschlagen ähnelt.
        /// </summary>
        public static string QR_SCAN_FAILED {
            get {
                return ResourceManager.GetString("QR_SCAN_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QR-Scannen nicht arbeiten ähnelt.
        /// </summary>
        public static string QR_SCANNING_NOT_WORKING {
            get {
                return ResourceManager.GetString("QR_SCANNING_NOT_WORKING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte speichern Sie dieses Passwort in einer Passwortmanager ähnelt.
        /// </summary>
        public static string SAVE_THIS_PASSWORD {
            get {
                return ResourceManager.GetString("SAVE_THIS_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte scannen Sie einen BRARELIO QR-Code ähnelt.
        /// </summary>
        public static string SCAN_A_BRARELIO_QR_CODE {
            get {
                return ResourceManager.GetString("SCAN_A_BRARELIO_QR_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QR-Code scannen ähnelt.
        /// </summary>
        public static string SCAN_QR_CODE_UPPER_CASE {
            get {
                return ResourceManager.GetString("SCAN_QR_CODE_UPPER_CASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name des Server ähnelt.
        /// </summary>
        public static string SERVER {
            get {
                return ResourceManager.GetString("SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Server ist nicht verfügbar ähnelt.
        /// </summary>
        public static string SERVER_IS_UNAVAILABLE {
            get {
                return ResourceManager.GetString("SERVER_IS_UNAVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die im Speicher ähnelt.
        /// </summary>
        public static string STORAGE {
            get {
                return ResourceManager.GetString("STORAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Login war nicht möglich ähnelt.
        /// </summary>
        public static string THE_LOGIN_NOT_POSSIBLE {
            get {
                return ResourceManager.GetString("THE_LOGIN_NOT_POSSIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der QR-Code ist nicht korrekt formatiert ähnelt.
        /// </summary>
        public static string THE_QR_CONTENT_IS_NOT_WELL_FORMED {
            get {
                return ResourceManager.GetString("THE_QR_CONTENT_IS_NOT_WELL_FORMED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der gewünschte Server ist nicht verfügbar. Wenden Sie sich bitte an den BRARELIO-Support ähnelt.
        /// </summary>
        public static string THE_REQUESTED_SERVER_IS_UNAVAILABLE_CONTACT_BRARELIO_SUPPORT {
            get {
                return ResourceManager.GetString("THE_REQUESTED_SERVER_IS_UNAVAILABLE_CONTACT_BRARELIO_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die URL ist nicht korrekt formatiert ähnelt.
        /// </summary>
        public static string THE_URL_IS_NOT_WELL_FORMED {
            get {
                return ResourceManager.GetString("THE_URL_IS_NOT_WELL_FORMED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die URL nicht im Speicher gespeichert ähnelt.
        /// </summary>
        public static string URL_NOT_SAVED_IN_STORAGE {
            get {
                return ResourceManager.GetString("URL_NOT_SAVED_IN_STORAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Benutzername ähnelt.
        /// </summary>
        public static string USERNAME {
            get {
                return ResourceManager.GetString("USERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die have you already entered your credentials. ähnelt.
        /// </summary>
        public static string YOU_LOG_IN_ON_END {
            get {
                return ResourceManager.GetString("YOU_LOG_IN_ON_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie machen ähnelt.
        /// </summary>
        public static string YOU_LOG_IN_ON_START {
            get {
                return ResourceManager.GetString("YOU_LOG_IN_ON_START", resourceCulture);
            }
        }
    }
}
