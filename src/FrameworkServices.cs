/// <summary>
/// Names the framework service categories, from advertising to the user service.
/// </summary>
public enum FrameworkServices {
	Advertising,
	Analytics,
	Audio,
    Database,
	Settings,
	UserService
}
