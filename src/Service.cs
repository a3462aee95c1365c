/*
 * Declares the selectable languages, with NONE fixed at zero, and the service kinds.
 */
using BrataRen.Framework.Services.Database;

public enum Language {
    NONE = 0,
	DE,
	EN,
	ES,
	FR,
	IT,
	PT_BR,
	RU,
	TR
}

public enum ServiceType {
    Analytics,
    Audio,
    Database,
    UserService,
    ScoreManager,
    Notification
}
