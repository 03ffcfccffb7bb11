// A plain stand-in for the Unity engine: Tilemap cells (cell size 1) and a collider box per tile.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }
    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
                tiles.Remove(position);
            else
                tiles[position] = tile;
        }

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
        internal IEnumerable<Vector3Int> Cells => tiles.Keys;

        public BoundsInt cellBounds
        {
            get
            {
                if (tiles.Count == 0)
                    return new BoundsInt();
                Vector3Int min = tiles.Keys.Aggregate(Vector3Int.Min), max = tiles.Keys.Aggregate(Vector3Int.Max);
                return new BoundsInt(min, max - min + new Vector3Int(1, 1, 1));
            }
        }

        /// <summary>
        /// Assumes cell size 1 and ignores rotation, scale and z; Unity converts through the Grid's
        /// cell layout and transform.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 local = position - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), 0);
        }

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y, cell.z);
        public Vector3 GetCellCenterWorld(Vector3Int cell) => CellToWorld(cell) + new Vector3(0.5f, 0.5f);
    }

    public class TilemapCollider2D : Collider2D
    {
        internal override IEnumerable<Bounds> Boxes()
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            return tilemap.Cells.Select(cell => new Bounds(tilemap.GetCellCenterWorld(cell), Vector3.one));
        }
    }
}
