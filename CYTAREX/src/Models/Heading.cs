/*
 * Defines a Realm-stored heading that forms a tree: each heading is keyed by its unique name,
 * holds its child headings directly, and refers to its parent only by that parent's name string.
 */
using Realms;
using PropertyChanged;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CYTAREX.Models
{
    [Preserve(AllMembers = true)]
    public class Heading : RealmObject
    {
        /// <summary>
        /// As the primary key, the name must be unique in the realm, so only one stored heading can
        /// keep the empty default name.
        /// </summary>
        [DoNotNotify]
        [Realms.MapTo("name"), Realms.PrimaryKey]
        public string Name { get; set; }

        [Preserve]
        public Heading()
        {
            this.Name = "";
            this.Type = "";
            this.ContentName = new ContentObj();
        }

        public Heading(string name, string type, ContentObj contentName, IList<Heading> children, string parent)
        {
            this.Name = name;
            this.Type = type;
            this.ContentName = contentName;
            this.Children = children;
            this.Parent = parent;
        }

        [DoNotNotify]
        [MapTo("type")]
        public string Type { get; set; }

        [DoNotNotify]
        [MapTo("contentname")]
        public ContentObj ContentName { get; set; }

        [MapTo("children")]
        public IList<Heading> Children { get; }

        [DoNotNotify]
        [MapTo("parent")]
        public string Parent { get; set; }
    }
}
