/*
 * Builds a tree of named menu nodes with a cursor: AddChild hangs a node under the cursor and
 * moves the cursor onto it, and TraverseToParent moves it back up, which is how ArchopediaParser
 * builds the side menu line by line. The root is an unnamed node at depth -1, so top-level items
 * sit at depth 0. The read methods walk depth-first from the root and leave the root out of node
 * lists.
 */
using System.Collections.Generic;
using Archmage.Archopedia;
using UnityEngine;


namespace Archmage
{
    public class NestedMenuTree
    {
        private TreeNode root;
        private TreeNode current;
        public NestedMenuTree()
        {
            root = new TreeNode();
            current = root;
        }

        public TreeNode GetFirstMenuItem()
        {
            // Needs at least one top-level item; on an empty tree indexing the child list throws.
            return root.GetChildren()[0];
        }

        public TreeNode AddChild(string name, Content content = null)
        {
            // Depth is always the cursor's depth plus one, so it follows the node's place in the
            // tree.
            var child = new TreeNode(name: name, depth: current.GetDepth() + 1, content: content, parent: current);
            current.AddChild(child);
            current = child;
            return current;
        }

        public TreeNode GetCurrent()
        {
            return current;
        }

        public TreeNode TraverseToParent(int times = 1)
        {
            // Each step climbs one level; climbing past the root leaves current null.
            for (int i = 0; i < times; i++)
            {
                current = current.GetParent();
            }
            return current;
        }

        public List<TreeNode> GetAllNodes()
        {
            var nodes = new List<TreeNode>();
            AddNodesRecursive(nodes, root);
            return nodes;
        }

        private void AddNodesRecursive(List<TreeNode> nodes, TreeNode node)
        {
            // Pre-order: each node is added before its subtree, so the list follows the menu's
            // top-to-bottom order.
            foreach(TreeNode child in node.GetChildren())
            {
                nodes.Add(child);
                AddNodesRecursive(nodes, child);
            }
        }

        public List<string> GetAllNodeNames()
        {
            var names = new List<string>();
            foreach (TreeNode node in GetAllNodes())
            {
                names.Add(node.GetName());
            }
            return names;
        }

        public string PrintTree()
        {
            return AddChildrenNames(root);
        }

        /// <summary>
        /// Each node is prefixed with one tab per depth level and children are separated by "\r".
        /// The root has depth -1 and no name, so output begins with "\r": A with child B prints as
        /// "\rA\r\tB".
        /// </summary>
        public string AddChildrenNames(TreeNode node)
        {
            var text = "";
            text += AddTabs(node.GetDepth());
            text += node.GetName();

            foreach(TreeNode child in node.GetChildren())
            {
                text += "\r";
                text += AddChildrenNames(child);
            }

            return text;
            
        }

        public TreeNode GetRoot()
        {
            return root;
        }

        public string AddTabs(int times)
        {
            var tabs = "";
            for (int i = 0; i < times; i++)
            {
                tabs += "\t";
            }
            return tabs;
        }

        public class TreeNode
        {
            string name;
            int depth;
            Content content;
            GameObject payload;
            TreeNode parent;
            List<TreeNode> children = new List<TreeNode>();
            public TreeNode(GameObject payload = null, string name = "", int depth = -1, Content content = null, TreeNode parent = null)
            {
                this.name = name;
                this.depth = depth;
                this.content = content;
                this.parent = parent;
                this.payload = payload;
            }

            public string GetName()
            {
                return name;
            }

            public void AddChild(TreeNode child)
            {
                children.Add(child);
            }

            public List<TreeNode> GetChildren()
            {
                // Returns a copy, so callers cannot add to or reorder the node's own children.
                var childrenTemp = new List<TreeNode>();
                foreach (TreeNode child in children)
                {
                    childrenTemp.Add(child);
                }
                return childrenTemp;
            }

            public TreeNode GetParent()
            {
                return parent;
            }

            public List<TreeNode> GetAllParentsRecursively()
            {
                var allParents = new List<TreeNode>();
                // Walks upward from the parent and stops before the root, nearest first: for C
                // under B under A the result is [B, A], and a depth-0 node gets an empty list.
                for (TreeNode i = parent; i.parent != null; i = i.parent)
                {
                    allParents.Add(i);
                }
                return allParents;
            }

            public List<TreeNode> GetAllParents()
            {
                // The result is the ancestors followed by this node's direct children.
                var allParents = GetAllParentsRecursively();
                foreach (var child in GetChildren())
                {
                    allParents.Add(child);
                }
                return allParents;
            }

            public int GetDepth()
            {
                return depth;
            }

            public GameObject GetPayload()
            {
                return payload;
            }

            public void AddPayload(GameObject payload)
            {
                this.payload = payload;
            }
        }
    }
}
