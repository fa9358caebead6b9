public static class EventTutorialManager {}
