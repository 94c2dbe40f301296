namespace Servo.Application.Main.Properties {
    
#nullable enable
    
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    }
}
