-- BloggerToCHM's database: the tables and columns its plain SQL names.
-- Page: one row per blog (PageId is the blog list's key).
CREATE TABLE [Page] ([PageId] INTEGER PRIMARY KEY, [Url] TEXT, [Offset] INTEGER, [TakeItem] INTEGER);
CREATE TABLE [usrPageCat] ([BlogId] INTEGER, [Label] TEXT, [PostUrl] TEXT, [Title] TEXT);
CREATE TABLE [BlogLinkMap] ([BlogId] INTEGER, [DisplayLabel] TEXT, [Label] TEXT);
CREATE TABLE [PageCommentFound] ([PageId] INTEGER);
CREATE TABLE [Comment] ([PageId] INTEGER);
CREATE TABLE [ImageLink] ([ImageLinkId] INTEGER PRIMARY KEY, [ImageLink] TEXT, [PageId] INTEGER, [Offset] INTEGER, [TakeItem] INTEGER, [Base64] TEXT, [Length] INTEGER, [Completed] INTEGER);
CREATE TABLE [Setting] ([Value1] TEXT, [Value2] TEXT, [Value3] TEXT, [Value4] TEXT);
CREATE TABLE [Template] ([TemplateId] INTEGER PRIMARY KEY, [Content] TEXT, [Index] INTEGER);
