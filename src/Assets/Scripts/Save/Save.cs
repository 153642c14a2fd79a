/*
 * Keeps game state in static nested classes. Each class holds private fields behind properties
 * whose setters store the value and then call Save.Write. Write serialises the System, Global and
 * Lvl1 sections, in that order, through a BinaryWriter; Read pulls them back in the same order
 * through a BinaryReader. Nothing in the stream names or sizes a field, so each Read must mirror
 * its Write exactly in order and type. Read assigns the fields directly, so loading never triggers
 * a Write.
 */
using System.IO;
using UnityEngine;

public static class Save {
    /// <summary>
    /// First section in the stream: the version number and the language string.
    /// </summary>
    public static class System {
        static int version;
        public static int Version {
            get {
                return version;
            }
            // Every setter in this file follows this pattern: store the field, then re-serialise
            // the whole save, even when the new value equals the old one.
            set {
                version = value;
                Save.Write();
            }
        }

        static string language;
        public static string Language {
            get { return language; }
            set {
                language = value;
                Save.Write();
            }
        }

        /// <summary>
        /// Reads an Int32 and then a length-prefixed string, the same order and types that Write
        /// uses.
        /// </summary>
        public static void Read(BinaryReader reader) {
            version = reader.ReadInt32();
            language = reader.ReadString();
        }

        public static void Write(BinaryWriter writer) {
            writer.Write(version);
            // BinaryWriter.Write(string) throws on null, so a null language is written as an empty
            // string; after a round trip it reads back as empty, not null.
            writer.Write(language ?? "");
        }
    }

    /// <summary>
    /// Second section: the chosen sister, the current room and the play time.
    /// </summary>
    public static class Global {
        static Sister sister;
        public static Sister Sister {
            get { return sister; }
            set {
                sister = value;
                Save.Write();
            }
        }

        static Room.Name _roomName;
        public static Room.Name RoomName {
            get { return _roomName; }
            set {
                _roomName = value;
                Save.Write();
            }
        }

        static float playTime;
        /// <summary>
        /// Any code that adds to PlayTime often causes a full Write on each addition.
        /// </summary>
        public static float PlayTime {
            get { return playTime; }
            set {
                playTime = value;
                Save.Write();
            }
        }

        public static void Read(BinaryReader reader) {
            // Enums are stored as their Int32 values, so renumbering or reordering members of
            // Sister or Room.Name changes which member an existing save maps to.
            sister = (Sister) reader.ReadInt32();
            _roomName = (Room.Name) reader.ReadInt32();
            playTime = reader.ReadSingle();
        }

        public static void Write(BinaryWriter writer) {
            // Reads through the Sister property while the other lines use fields; the getter
            // returns the same field, so the bytes are identical.
            writer.Write((int) Sister);
            writer.Write((int) _roomName);
            writer.Write(playTime);
        }
    }

    /// <summary>
    /// Serialises every section into a new in-memory stream, in exactly the order Read consumes
    /// them.
    /// </summary>
    static void Write() {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        System.Write(writer);
        Global.Write(writer);
        Lvl1.WriteAll(writer);
    }

    /// <summary>
    /// Must consume the sections in the order Write produced them: System, then Global, then the
    /// five Lvl1 sections.
    /// </summary>
    public static void Read() {
        byte[] data = new byte[20];
        MemoryStream stream = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(stream);

        System.Read(reader);
        Global.Read(reader);
        Lvl1.ReadAll(reader);
    }
    /// <summary>
    /// Groups per-location state for the first level. ReadAll and WriteAll fix the order Hub,
    /// ClockShop, House, Well, TrainStation, which take 8 + 23 + 12 + 26 + 2 = 71 bytes.
    /// </summary>
    public class Lvl1 {
        /// <summary>
        /// Hub clock time: two Int32s, 8 bytes. No range is checked, so any int is stored as it is
        /// given.
        /// </summary>
        public static class Hub {
            static int hour;
            public static int Hour {
                get { return hour; }
                set {
                    hour = value;
                    Save.Write();
                }
            }

            static int minute;
            public static int Minute {
                get { return minute; }
                set {
                    minute = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// Hour comes before minute, matching Write.
            /// </summary>
            public static void Read(BinaryReader reader) {
                hour = reader.ReadInt32();
                minute = reader.ReadInt32();
            }

            public static void Write(BinaryWriter writer) {
                writer.Write(hour);
                writer.Write(minute);
            }
        }

        /// <summary>
        /// Radio and calendar state. A bool takes 1 byte and an int or float takes 4, so 1 + 4 +
        /// 4×4 + 1 + 1 gives 23 bytes.
        /// </summary>
        public static class ClockShop {
            static bool radio_On;
            public static bool Radio_On {
                get { return radio_On; }
                set {
                    radio_On = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// Stored as a 4-byte float with no clamping; the value range is up to the caller.
            /// </summary>
            static float radio_Slider;
            public static float Radio_Slider {
                get { return radio_Slider; }
                set {
                    radio_Slider = value;
                    Save.Write();
                }
            }

            static int floor;
            public static int Floor {
                get { return floor; }
                set {
                    floor = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// Day, month and year are separate ints with no date checking, so any combination is
            /// saved as it is.
            /// </summary>
            static int calendar_Day;
            public static int Calendar_Day {
                get { return calendar_Day; }
                set {
                    calendar_Day = value;
                    Save.Write();
                }
            }

            static int calendar_Month;
            public static int Calendar_Month {
                get { return calendar_Month; }
                set {
                    calendar_Month = value;
                    Save.Write();
                }
            }

            static int calendar_Year;
            public static int Calendar_Year {
                get { return calendar_Year; }
                set {
                    calendar_Year = value;
                    Save.Write();
                }
            }

            static bool calendar_Solved;
            public static bool Calendar_Solved {
                get { return calendar_Solved; }
                set {
                    calendar_Solved = value;
                    Save.Write();
                }
            }

            static bool calendar_Open;
            public static bool Calendar_Open {
                get { return calendar_Open; }
                set {
                    calendar_Open = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// The order here is bool, float, four ints, two bools; any field added to one method
            /// must be added at the same place in the other.
            /// </summary>
            public static void Read(BinaryReader reader) {
                radio_On = reader.ReadBoolean();
                radio_Slider = reader.ReadSingle();
                floor = reader.ReadInt32();
                calendar_Day = reader.ReadInt32();
                calendar_Month = reader.ReadInt32();
                calendar_Year = reader.ReadInt32();
                calendar_Solved = reader.ReadBoolean();
                calendar_Open = reader.ReadBoolean();
            }

            public static void Write(BinaryWriter writer) {
                writer.Write(radio_On);
                writer.Write(radio_Slider);
                writer.Write(floor);
                writer.Write(calendar_Day);
                writer.Write(calendar_Month);
                writer.Write(calendar_Year);
                writer.Write(calendar_Solved);
                writer.Write(calendar_Open);
            }
        }

        /// <summary>
        /// Floor, bell puzzle, barrel damage and three found-text flags: 4 + 1 + 4 + 1 + 1 + 1 = 12
        /// bytes.
        /// </summary>
        public static class House {
            static int floor;
            public static int Floor {
                get { return floor; }
                set {
                    floor = value;
                    Save.Write();
                }
            }

            static bool bells_Solved;
            public static bool Bells_Solved {
                get { return bells_Solved; }
                set {
                    bells_Solved = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// Stored as a plain int with no lower or upper bound.
            /// </summary>
            static int barrel_Damage;
            public static int Barrel_Damage {
                get { return barrel_Damage; }
                set {
                    barrel_Damage = value;
                    Save.Write();
                }
            }

            static bool found_Text_01;
            /// <summary>
            /// Callers reach this flag as FoundText01, without the underscores the other two text
            /// flags use.
            /// </summary>
            public static bool FoundText01 {
                get { return found_Text_01; }
                set {
                    found_Text_01 = value;
                    Save.Write();
                }
            }

            static bool found_Text_02;
            public static bool Found_Text_02 {
                get { return found_Text_02; }
                set {
                    found_Text_02 = value;
                    Save.Write();
                }
            }

            static bool found_Text_03;
            public static bool Found_Text_03 {
                get { return found_Text_03; }
                set {
                    found_Text_03 = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// The three text flags are read in numeric order, matching Write.
            /// </summary>
            public static void Read(BinaryReader reader) {
                floor = reader.ReadInt32();
                bells_Solved = reader.ReadBoolean();
                barrel_Damage = reader.ReadInt32();
                found_Text_01 = reader.ReadBoolean();
                found_Text_02 = reader.ReadBoolean();
                found_Text_03 = reader.ReadBoolean();
            }

            public static void Write(BinaryWriter writer) {
                writer.Write(floor);
                writer.Write(bells_Solved);
                writer.Write(barrel_Damage);
                writer.Write(found_Text_01);
                writer.Write(found_Text_02);
                writer.Write(found_Text_03);
            }
        }

        /// <summary>
        /// Well state: a float height, five symbol ints and two flags, 4 + 5×4 + 1 + 1 = 26 bytes.
        /// </summary>
        public static class Well {
            static float height;
            public static float Height {
                get { return height; }
                set {
                    height = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// No range is checked on any symbol value; whatever int is set is written out.
            /// </summary>
            static int puzzle_Symbol_01;
            public static int Puzzle_Symbol_01 {
                get { return puzzle_Symbol_01; }
                set {
                    puzzle_Symbol_01 = value;
                    Save.Write();
                }
            }

            static int puzzle_Symbol_02;
            public static int Puzzle_Symbol_02 {
                get { return puzzle_Symbol_02; }
                set {
                    puzzle_Symbol_02 = value;
                    Save.Write();
                }
            }

            static int puzzle_Symbol_03;
            public static int Puzzle_Symbol_03 {
                get { return puzzle_Symbol_03; }
                set {
                    puzzle_Symbol_03 = value;
                    Save.Write();
                }
            }

            static int puzzle_Symbol_04;
            public static int Puzzle_Symbol_04 {
                get { return puzzle_Symbol_04; }
                set {
                    puzzle_Symbol_04 = value;
                    Save.Write();
                }
            }

            static int puzzle_Symbol_05;
            public static int Puzzle_Symbol_05 {
                get { return puzzle_Symbol_05; }
                set {
                    puzzle_Symbol_05 = value;
                    Save.Write();
                }
            }

            static bool puzzle_Solved;
            public static bool Puzzle_Solved {
                get { return puzzle_Solved; }
                set {
                    puzzle_Solved = value;
                    Save.Write();
                }
            }

            static bool found_Key;
            public static bool Found_Key {
                get { return found_Key; }
                set {
                    found_Key = value;
                    Save.Write();
                }
            }

            /// <summary>
            /// The five symbols are read in numeric order, between height and the two flags,
            /// matching Write.
            /// </summary>
            public static void Read(BinaryReader reader) {
                height = reader.ReadSingle();
                puzzle_Symbol_01 = reader.ReadInt32();
                puzzle_Symbol_02 = reader.ReadInt32();
                puzzle_Symbol_03 = reader.ReadInt32();
                puzzle_Symbol_04 = reader.ReadInt32();
                puzzle_Symbol_05 = reader.ReadInt32();
                puzzle_Solved = reader.ReadBoolean();
                found_Key = reader.ReadBoolean();
            }

            public static void Write(BinaryWriter writer) {
                writer.Write(height);
                writer.Write(puzzle_Symbol_01);
                writer.Write(puzzle_Symbol_02);
                writer.Write(puzzle_Symbol_03);
                writer.Write(puzzle_Symbol_04);
                writer.Write(puzzle_Symbol_05);
                writer.Write(puzzle_Solved);
                writer.Write(found_Key);
            }
        }

        /// <summary>
        /// Two flags, 2 bytes, the last section in the stream.
        /// </summary>
        public static class TrainStation {
            static bool insertedKey;
            public static bool InsertedKey {
                get { return insertedKey; }
                set {
                    insertedKey = value;
                    Save.Write();
                }
            }

            static bool puzzle_Solved;
            public static bool Puzzle_Solved {
                get { return puzzle_Solved; }
                set {
                    puzzle_Solved = value;
                    Save.Write();
                }
            }

            public static void Read(BinaryReader reader) {
                insertedKey = reader.ReadBoolean();
                puzzle_Solved = reader.ReadBoolean();
            }

            public static void Write(BinaryWriter writer) {
                writer.Write(insertedKey);
                writer.Write(puzzle_Solved);
            }
        }

        /// <summary>
        /// Each section reads its own fields and leaves the reader positioned at the next one, so
        /// this order must match WriteAll.
        /// </summary>
        public static void ReadAll(BinaryReader reader) {
            Hub.Read(reader);
            ClockShop.Read(reader);
            House.Read(reader);
            Well.Read(reader);
            TrainStation.Read(reader);
        }

        /// <summary>
        /// Emits the sections in the same order ReadAll consumes them.
        /// </summary>
        public static void WriteAll(BinaryWriter writer) {
            Hub.Write(writer);
            ClockShop.Write(writer);
            House.Write(writer);
            Well.Write(writer);
            TrainStation.Write(writer);
        }
    }
}
