/// Errors that the keyboard can report.
public enum GvrKeyboardError {
  UNKNOWN = 0,
  SERVICE_NOT_CONNECTED = 1,
  NO_LOCALES_FOUND = 2,
  SDK_LOAD_FAILED = 3
}

/// Events that the keyboard can send.
public enum GvrKeyboardEvent {
  /// <summary>
  /// The first four values equal the GvrKeyboardError members one to one, so a cast between the two
  /// enums keeps the error.
  /// </summary>
  GVR_KEYBOARD_ERROR_UNKNOWN = 0,
  GVR_KEYBOARD_ERROR_SERVICE_NOT_CONNECTED = 1,
  GVR_KEYBOARD_ERROR_NO_LOCALES_FOUND = 2,
  GVR_KEYBOARD_ERROR_SDK_LOAD_FAILED = 3,
  GVR_KEYBOARD_SHOWN = 4,
  GVR_KEYBOARD_HIDDEN = 5,
  GVR_KEYBOARD_TEXT_UPDATED = 6,
  GVR_KEYBOARD_TEXT_COMMITTED = 7
}

/// Input modes of the keyboard.
public enum GvrKeyboardInputMode {
  DEFAULT = 0,
  NUMERIC = 1
}
