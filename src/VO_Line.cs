// (int) indexes a character's lines in the subtitles file; each XX02 follows its XX01.
public enum VO_Line { None, Spawn01, Spawn02, Select01, Select02, Pickup01, Pickup02, Taunt01, Taunt02, Victory01, Victory02, Special01, Special02 }
