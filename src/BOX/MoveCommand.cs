namespace BOX {
    /// <summary>
    /// Oyunda yapılan pozisyon,işaret belirlenmiş harekelar için kullanılan komut sınıfı
    /// Örnek olarak, parametreleri ile oyuncunun sağ parmağıyla uygulamaya yaptığı
    /// swiperi parametreye aktarıp oyun state'ine geçirmek veya oyunu restart etmek
    /// olabilir
    /// </summary>
    public class MoveCommand {
        public MoveCommand(CommandType type, int x, int y, int z, int rot) {
            this.type = type;

            this.x = x;
            this.y = y;
            this.z = z;
            this.rot = rot;
        }

        public int x { get; private set; }
        public int y { get; private set; }
        public int z { get; private set; }

        public int rot { get; private set; }

        public CommandType type { get; private set; }
        override public string ToString() {
            return string.Format("[Command: _x={0}, _y={1}, _{2}, _type={3}]", x, y, z, type);
        }

        public MoveCommand Negate() {
            return new MoveCommand(CommandType.MOVE, x * -1, y * -1, z * -1, rot);
        }
    }
}
