/// Possible errors when attempting to call GvrController.Create().
public enum GvrControllerApiStatus {
  /// Controller API failed to initialize.
  Error = -1,

  /// No errors.
  Ok = 0,

  /// Unsupported controller API version.
  Unsupported = 1,

  /// Not authorized to access the controller api.
  NotAuthorized = 2,

  /// Android service is unavailable.
  Unavailable = 3,

  /// Controller services are obsolete.
  ApiServiceObsolete = 4,

  /// Client library is obsolete and needs updating.
  ApiClientObsolete = 5,

  /// A malfunction in the controller API occurred.
  ApiMalfunction = 6
};
